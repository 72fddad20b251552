/*
 * Exposes write-only properties that tint the background, icon and value label with one colour and
 * set the label's text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class StatWidget : MonoBehaviour
    {
        [SerializeField]
        private Image           _background;
        [SerializeField]
        private Image           _icon;
        [SerializeField]
        private TextMeshProUGUI _valueLabel;

        /// <summary>
        /// One colour goes to all three graphics, so this property cannot tint them separately.
        /// </summary>
        public Color color
        {
            set
            {
                _background.color = value;
                _icon.color = value;
                _valueLabel.color = value;
            }
        }
        
        public string text
        {
            set
            {
                _valueLabel.text = value;
            }
        }
    }
}
