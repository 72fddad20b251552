/*
 * Two in-game editor menus that demonstrate the editor's input controls. Each is a lazily created
 * single instance identified by its name string; the first is shown in the menu bar, shows the
 * current scene controller's name and opens the second by pushing that name onto the editor's menu
 * stack. Enable must run before DrawEditor on the first menu, because drawing reads the kernel
 * that Enable may have to resolve.
 */
using UnityEngine;

using zaltanix.gameeditor;

namespace zaltanix.game.ui
{
    public class TestUIGameEditorMenu : IGameEditorMenu
    {
        /// <summary>
        /// Created on first read; the setter is private, so outside code can only obtain the shared
        /// instance.
        /// </summary>
        public static TestUIGameEditorMenu instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TestUIGameEditorMenu();
                }

                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        [Zenject.InjectAttribute]
        protected zaltanix.kernel.Kernel kernel;

        private static TestUIGameEditorMenu _instance;

        private bool _test1;
        private int _test2;
        private float _test3;
        private string _test4;
        private int _test5;
        private bool _test5Open;
        private string _test6;
        private bool _test6Open;

        private bool _collapsibleOpen;
        string[] _values = { "Value1", "Value2", "Value3" };

        public string name { get { return "TestUI"; } }
        public bool showInMenuBar { get { return true; } }

        private Vector2 _testScrollViewPos = new Vector2(0, 0);

        public void Enable()
        {
            // When injection has not filled the kernel, it is resolved from the container of the
            // first SceneContext found in the loaded scenes.
            if (kernel == null)
            {
                Zenject.DiContainer container = Object.FindObjectOfType<Zenject.SceneContext>().Container;

                kernel = container.Resolve<zaltanix.kernel.Kernel>();
            }

            _testScrollViewPos = Vector2.zero;

            // A default is applied only when nothing was chosen yet, so an earlier selection
            // survives reopening the menu.
            if (string.IsNullOrEmpty(_test6))
            {
                _test6 = _values[0];
            }

            // Both pickers and the collapsible section start closed on every enable, and the
            // scroll view returns to the top.
            _test5Open = false;
            _test6Open = false;

            _collapsibleOpen = false;
        }

        public void Disable()
        {
        }

        public void DrawEditor()
        {
            GUILayout.Box("Current SceneController");
            // Reads the kernel's current scene each draw, so it reflects scene changes while the
            // menu is open.
            GUILayout.Label(kernel.currentScene.sceneControllerName);

            GUILayout.Box("Test Settings");
            TestSettingsInfo();
        }

        public void DrawGizmos()
        {
        }

        private void TestSettingsInfo()
        {
            GameEditorSettings settings = GameEditor.instance.settings;
            // The scroll area takes the editor's menu width and a height 100 units less than the
            // menu height.
            _testScrollViewPos = GUILayout.BeginScrollView(_testScrollViewPos, GUILayout.Width(settings.menuWidth), GUILayout.Height(settings.menuHeight - 100));

            if (GUILayout.Button(TestUIGameEditorMenu2.instance.name))
            {
                // Menus are addressed by name, so this string must match the second menu's name
                // property.
                GameEditor.instance.PushMenu(TestUIGameEditorMenu2.instance.name);
            }

            GUILayout.BeginVertical("box");
            // Immediate-mode pattern: each control returns the possibly edited value, which must
            // be stored back or the edit is lost next frame.
            _test1 = GameEditorUI.Toggle("Toggle", _test1);
            GameEditorUI.SeparatorThin();
            _test2 = GameEditorUI.IntField("IntField", _test2);
            GameEditorUI.SeparatorMedium();
            _test3 = GameEditorUI.FloatField("FloatField", _test3);
            GameEditorUI.SeparatorWide();
            _test4 = GameEditorUI.TextField("TextField", _test4);
            GUILayout.EndVertical();
            // StartCollapse reports the open state, and EndCollapse is called whether or not it is
            // open so the pair stays balanced.
            _collapsibleOpen = GameEditorUI.StartCollapse("Collapsible", _collapsibleOpen);

            if (_collapsibleOpen)
            {
                // Both pickers share the same options, one storing the choice as an int and one as
                // a string, each with its own open flag passed by reference.
                _test5 = GameEditorUI.ListPicker("ListPickerInt", _test5, _values, ref _test5Open);
                _test6 = GameEditorUI.ListPicker("ListPickerStr", _test6, _values, ref _test6Open);
            }

            GameEditorUI.EndCollapse();

            // Closes the scroll view opened at the top; Begin and End calls must pair up within
            // the same draw.
            GUILayout.EndScrollView();
        }
    }

    /// <summary>
    /// Second demo menu, kept out of the menu bar and reached through the first menu's button; it
    /// has no kernel dependency.
    /// </summary>
    public class TestUIGameEditorMenu2 : IGameEditorMenu
    {
        public static TestUIGameEditorMenu2 instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TestUIGameEditorMenu2();
                }

                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        private static TestUIGameEditorMenu2 _instance;

        private string _test1;

        public string name { get { return "TestUI2"; } }
        public bool showInMenuBar { get { return false; } }

        private Vector2 _testScrollViewPos = new Vector2(0, 0);

        public void Enable()
        {
            _testScrollViewPos = Vector2.zero;
        }

        public void Disable()
        {
        }

        public void DrawEditor()
        {
            GUILayout.Box("Test Settings 2");
            TestSettingsInfo();
        }

        public void DrawGizmos()
        {
        }

        private void TestSettingsInfo()
        {
            GameEditorSettings settings = GameEditor.instance.settings;
            // Sized from the editor settings the same way as the first menu.
            _testScrollViewPos = GUILayout.BeginScrollView(_testScrollViewPos, GUILayout.Width(settings.menuWidth), GUILayout.Height(settings.menuHeight - 100));
            _test1 = GameEditorUI.TextField("IntField", _test1);
            GameEditorUI.BackButton();
            GUILayout.EndScrollView();
        }
    }
}
