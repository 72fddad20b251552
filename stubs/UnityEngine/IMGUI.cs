// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUILayout), written for this project. EngineLoop.Step calls
// OnGUI on running behaviours once per frame after LateUpdate. Nothing is drawn; stand-in only:
//   GUILayout.drawn         what the last OnGUI pass drew, as "Box: text", "Label: text", "Button: text", ...
//   GUILayout.Press(text)   the next pass's Button(text) (or Toggle with that text) answers a click, once.
//   GUILayout.Type(index, text)  the index-th TextField of the next pass returns `text`, once.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string Kind;
        internal readonly float Value;
        internal GUILayoutOption(string kind, float value) { Kind = kind; Value = value; }
    }

    public static class GUILayout
    {
        public static readonly List<string> drawn = new List<string>();
        private static readonly List<string> _current = new List<string>();
        private static readonly HashSet<string> _pressed = new HashSet<string>();
        private static readonly Dictionary<int, string> _typed = new Dictionary<int, string>();
        private static int _fieldIndex;

        public static void Press(string text) => _pressed.Add(text);
        public static void Type(int fieldIndex, string text) => _typed[fieldIndex] = text;

        internal static void BeginPass() { _current.Clear(); _fieldIndex = 0; }
        internal static void EndPass()
        {
            drawn.Clear();
            drawn.AddRange(_current);
            _pressed.Clear();
            _typed.Clear();
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("Height", height);

        public static void Box(string text, params GUILayoutOption[] options) => _current.Add("Box: " + text);
        public static void Label(string text, params GUILayoutOption[] options) => _current.Add("Label: " + text);
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            _current.Add("Button: " + text);
            return _pressed.Remove(text);
        }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            bool result = _pressed.Remove(text) ? !value : value;
            _current.Add($"Toggle: {text} = {result}");
            return result;
        }
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            if (_typed.TryGetValue(_fieldIndex++, out string typed)) text = typed;
            _current.Add("TextField: " + text);
            return text;
        }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginVertical() { }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
    }
}
