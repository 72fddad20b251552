using UnityEngine.EventSystems;

namespace zaltanix.input
{
    /// <summary>
    /// The EventSystem's input module with a filter: while isFilterEnabled is set, only the
    /// GameObject named clickableObject may react to a tap; the tapped objects' handlers ask it
    /// before reacting.
    /// </summary>
    public class FilteredInputModule : StandaloneInputModule
    {
        public bool isFilterEnabled;
        public string clickableObject;
    }
}
