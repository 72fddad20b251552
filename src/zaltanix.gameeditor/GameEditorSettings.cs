using System;

namespace zaltanix.gameeditor
{
    /// <summary>
    /// The size of the in-game editor's menu area, in pixels.
    /// </summary>
    [Serializable]
    public class GameEditorSettings
    {
        public float menuWidth = 400f;
        public float menuHeight = 600f;
    }
}
