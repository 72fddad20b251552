/*
 * Debug overlay that, on Awake, collects each menu implementation of its own assembly into a table
 * keyed by the menu's name, then each IMGUI pass draws a bar of buttons and below it the menu on
 * top of a stack. PushMenu enables a menu as it goes on the stack and PopMenu disables the one it
 * takes off.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace zaltanix.gameeditor
{
    /// <summary>
    /// The in-game debug overlay: a bar with the menus marked showInMenuBar and, under it, the
    /// menu on top of a stack that PushMenu grows and the back button shrinks.
    /// </summary>
    public class GameEditor : MonoBehaviour
    {
        public static GameEditor instance { get; private set; }

        public GameEditorSettings settings = new GameEditorSettings();

        private readonly Dictionary<string, IGameEditorMenu> _menus = new Dictionary<string, IGameEditorMenu>();
        private readonly Stack<IGameEditorMenu> _stack = new Stack<IGameEditorMenu>();

        public IGameEditorMenu CurrentMenu => _stack.Count > 0 ? _stack.Peek() : null;

        private void Awake()
        {
            instance = this;

            foreach (var type in typeof(IGameEditorMenu).Assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(IGameEditorMenu).IsAssignableFrom(type))
                    continue;

                // Each implementation must have a public static instance property, since its value
                // is read here; a repeated name keeps the menu found last.
                var property = type.GetProperty("instance", BindingFlags.Public | BindingFlags.Static);
                var menu = (IGameEditorMenu)property.GetValue(null);
                _menus[menu.name] = menu;
            }
        }

        public void PushMenu(string menuName)
        {
            var menu = _menus[menuName];
            _stack.Push(menu);
            menu.Enable();
        }

        public void PopMenu()
        {
            // Stack.Pop throws on an empty stack, so this needs at least one open menu.
            _stack.Pop().Disable();
        }

        private void OnGUI()
        {
            GUILayout.BeginHorizontal();
            foreach (var menu in _menus.Values)
            {
                if (menu.showInMenuBar && GUILayout.Button(menu.name))
                {
                    // Popping one by one disables each stacked menu before the chosen one is
                    // enabled.
                    while (_stack.Count > 0)
                        PopMenu();
                    PushMenu(menu.name);
                }
            }
            GUILayout.EndHorizontal();

            CurrentMenu?.DrawEditor();
        }

        private void OnDrawGizmos()
        {
            CurrentMenu?.DrawGizmos();
        }
    }
}
