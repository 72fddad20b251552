namespace zaltanix.gameeditor
{
    /// <summary>
    /// A menu of the in-game editor. GameEditor finds every implementation through its static
    /// "instance" property and opens it by name.
    /// </summary>
    public interface IGameEditorMenu
    {
        string name { get; }
        bool showInMenuBar { get; }

        void Enable();
        void Disable();
        void DrawEditor();
        void DrawGizmos();
    }
}
