/*
 * Shows a generator's level, price and production in three UI text fields.
 */
using Zaltanix.IdleMarket.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI
{
    public class GeneratorWidget : MonoBehaviour
    {
        [SerializeField] private Text _textLevel;
        [SerializeField] private Text _textPrice;
        [SerializeField] private Text _textProduction;

        public void SetLevel(int level)
        {
            // The level gets a prefix, e.g. 5 shows "LVL: 5".
            _textLevel.text = "LVL: " + level;
        }

        public void SetPrice(double price)
        {
            // The double is converted to decimal and formatted as currency in the current culture.
            // Values outside the decimal range make ToDecimal throw.
            _textPrice.text = $"{System.Convert.ToDecimal(price):C}";
        }

        public void SetProduction(double production)
        {
            // Production uses the same currency format with "/s" appended, e.g. "$2.50/s" under an
            // en-US culture.
            _textProduction.text = $"{System.Convert.ToDecimal(production):C}" + "/s";
        }
    }
}
