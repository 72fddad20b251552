/*
 * IMGUI helpers that each draw a control and return its new value, which the caller stores and
 * passes back next pass. Collapse areas and list pickers keep their open state in a caller-owned
 * flag.
 */
using UnityEngine;

namespace zaltanix.gameeditor
{
    /// <summary>
    /// Labelled IMGUI fields for the editor menus.
    /// </summary>
    public static class GameEditorUI
    {
        public static bool Toggle(string label, bool value)
        {
            return GUILayout.Toggle(value, label);
        }

        public static int IntField(string label, int value)
        {
            // When the text does not parse, the old value comes back, so a half-typed "-" keeps
            // the last number.
            return int.TryParse(LabelledText(label, value.ToString()), out var result) ? result : value;
        }

        public static float FloatField(string label, float value)
        {
            return float.TryParse(LabelledText(label, value.ToString()), out var result) ? result : value;
        }

        public static string TextField(string label, string value)
        {
            return LabelledText(label, value ?? string.Empty);
        }

        private static string LabelledText(string label, string text)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
            GUILayout.EndHorizontal();
            return text;
        }

        public static void SeparatorThin()
        {
            GUILayout.Space(2f);
        }

        public static void SeparatorMedium()
        {
            GUILayout.Space(6f);
        }

        public static void SeparatorWide()
        {
            GUILayout.Space(12f);
        }

        /// <summary>
        /// A header that opens or closes the area up to EndCollapse; returns whether it is open.
        /// </summary>
        public static bool StartCollapse(string label, bool open)
        {
            // The header button only flips the flag; the box opens whatever it returns, so
            // EndCollapse must always follow StartCollapse.
            if (GUILayout.Button((open ? "- " : "+ ") + label))
                open = !open;
            GUILayout.BeginVertical("box");
            return open;
        }

        public static void EndCollapse()
        {
            GUILayout.EndVertical();
        }

        /// <summary>
        /// A button showing the chosen value; while open, one button per value picks it.
        /// </summary>
        public static int ListPicker(string label, int index, string[] values, ref bool open)
        {
            // The top button shows values[index], so index must be in range; clicking it toggles
            // the list.
            if (GUILayout.Button(label + ": " + values[index]))
                open = !open;

            if (open)
            {
                for (var i = 0; i < values.Length; i++)
                {
                    if (GUILayout.Button(values[i]))
                    {
                        // Choosing a value closes the list; for values {"A","B"}, clicking "B"
                        // returns 1 with open set to false.
                        index = i;
                        open = false;
                    }
                }
            }
            return index;
        }

        public static string ListPicker(string label, string value, string[] values, ref bool open)
        {
            // value must be one of values: IndexOf gives -1 otherwise, and values[-1] throws.
            return values[ListPicker(label, System.Array.IndexOf(values, value), values, ref open)];
        }

        public static void BackButton()
        {
            // Pops the menu that GameEditor drew last, so this belongs at the end of a menu's
            // DrawEditor.
            if (GUILayout.Button("Back"))
                GameEditor.instance.PopMenu();
        }
    }
}
