using System;
using UnityEngine;

namespace Zaltanix.IdleMarket.Transitions
{
    /// <summary>
    /// One wipe of MaskedUiTransition: the mask texture and the shader slot it goes in, and the
    /// shader float that runs from hiddenValue (nothing covered) to shownValue (screen covered).
    /// </summary>
    [Serializable]
    public class Transition
    {
        public string textureName;
        public Texture texture;
        public string parameterName;
        public float hiddenValue;
        public float shownValue;
    }
}
