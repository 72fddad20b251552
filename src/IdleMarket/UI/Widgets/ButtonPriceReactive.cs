using Zaltanix.Core.Game.Utils;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI.Buttons;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    /// <summary>
    /// A price button: it shows requiredPrice and can be pressed only while the player's money
    /// reaches it. Shown as max reached it shows "MAX" and cannot be pressed at all.
    /// </summary>
    public class ButtonPriceReactive : MonoBehaviour
    {
        public MarketButton button;

        [SerializeField] private TextMeshProUGUI _priceLabel;
        [SerializeField] private GameObject _maxReachedArea;
        [SerializeField] private Color _affordableColor = Color.white;
        [SerializeField] private Color _unaffordableColor = Color.red;

        [Inject] protected MarketSystem MarketSystem { get; private set; }

        public double requiredPrice { get; set; }

        private bool _isMaxReached;

        public void ShowAsNormal()
        {
            _isMaxReached = false;
            _priceLabel.gameObject.SetActive(true);
            _maxReachedArea.SetActive(false);
        }

        public void ShowAsMaxReached()
        {
            _isMaxReached = true;
            _priceLabel.gameObject.SetActive(false);
            _maxReachedArea.SetActive(true);
        }

        public void Refresh()
        {
            var canPay = MarketSystem.GetMoney() >= requiredPrice;

            _priceLabel.text = requiredPrice.ToShortUnitWithUnits();
            _priceLabel.color = canPay ? _affordableColor : _unaffordableColor;
            button.interactable = canPay && !_isMaxReached;
        }
    }
}
