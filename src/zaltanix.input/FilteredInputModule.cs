using UnityEngine;

namespace zaltanix.input
{
    /// <summary>
    /// The scene's input filter. While isFilterEnabled is set, only the GameObject named
    /// clickableObject may react to a tap; the tapped objects' handlers ask it before reacting.
    /// </summary>
    public class FilteredInputModule : MonoBehaviour
    {
        public bool isFilterEnabled;
        public string clickableObject;
    }
}
