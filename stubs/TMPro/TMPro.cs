// Stand-in for TextMesh Pro (namespace TMPro), written for this project: text components that keep the text and
// style that the code sets.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Top = 514, TopRight = 260, Left = 4097, Center = 4098, Right = 4100, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Midline = 4610 }
    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value; }
        public TMP_FontAsset font { get; set; }
        public Material fontSharedMaterial { get; set; }
        public float fontSize { get; set; } = 36f;
        public FontStyles fontStyle { get; set; }
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; }
        public float fontSizeMax { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool richText { get; set; } = true;
        public bool enableWordWrapping { get; set; } = true;
        public float characterSpacing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public Color faceColor { get => color; set => color = value; }
        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, float arg0) => text = string.Format(sourceText, arg0);
        public void SetText(string sourceText, float arg0, float arg1) => text = string.Format(sourceText, arg0, arg1);
        public void ForceMeshUpdate() { }
        public string GetParsedText() => m_text;
    }

    public class TextMeshProUGUI : TMP_Text { }

    // The world-space (3D) text component.
    public class TextMeshPro : TMP_Text { }
}
