// Stand-in for TextMesh Pro (namespace TMPro), written for this project: text components that keep the text
// (and, through Graphic, the colour) that the code sets.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // The world-space (3D) text component.
    public class TextMeshPro : TMP_Text { }
}
