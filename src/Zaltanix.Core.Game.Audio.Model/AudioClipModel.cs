using System;
using UnityEngine;

namespace Zaltanix.Core.Game.Audio.Model
{
    /// <summary>A clip that the audio system knows by name, and its category.</summary>
    [Serializable]
    public class AudioClipModel
    {
        public string name;
        public AudioSystem.ECategory category;
        public AudioClip clip;
    }
}
