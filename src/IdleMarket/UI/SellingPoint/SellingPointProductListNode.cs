/*
 * One product tile in the selling point list. ShowProduct binds the generator and this tile's
 * index, fills the level, multiplier and icon, and then calls Refresh. Refresh compares that index
 * with the generator's current product to show the tile as done, in progress or locked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.IdleMarket.UI.Sliders;
using Zaltanix.IdleMarket.Generators;

namespace Zaltanix.IdleMarket.UI.SellingPoint
{
    public class SellingPointProductListNode : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _targetLevelLabel;
        [SerializeField] private TextMeshProUGUI _multiplierLabel;
        [SerializeField] private Image _icon;
        [SerializeField] private MarketSlider _progressSlider;
        [SerializeField] private GameObject _lockArea;

        [Header("Resources")]
        [SerializeField] private Material _unlockedMaterial;
        [SerializeField] private Color _unlockedColor;
        [SerializeField] private Material _lockedMaterial;
        [SerializeField] private Color _lockedColor;

        [Inject] protected IAssetProvider AssetProvider { get; private set; }
        public GeneratorModel Model { get; private set; }
        public int ProductIndex { get; private set; }

        public void ShowProduct(GeneratorModel model, int productIndex)
        {
            Model = model;
            ProductIndex = productIndex;
            _targetLevelLabel.text = model.GetLevelRequiredForProduct(productIndex).ToString();
            _multiplierLabel.text = "x" + model.GetMultiplierForProduct(productIndex).ToString();
            var iconName = model.GetIconNameForProduct(productIndex);
            _icon.sprite = AssetProvider.ProvideResourceByName<Sprite>(iconName);
            Refresh();
        }

        public void Refresh()
        {
            // With current product 2, tiles 0 and 1 show a full bar and the unlocked look, tile 2
            // shows partial progress, and tiles 3 and up are locked.
            var progressIndex = Model.ProductIndex;
            if (ProductIndex < progressIndex)
            {
                _progressSlider.value = 1f;
                _icon.material = _unlockedMaterial;
                _icon.color = _unlockedColor;
                _lockArea.SetActive(false);
            }
            else if (ProductIndex > progressIndex)
            {
                _progressSlider.value = 0;
                _icon.material = _lockedMaterial;
                _icon.color = _lockedColor;
                _lockArea.SetActive(true);
            }
            else
            {
                // Only the current product shows partial progress toward the next one.
                _progressSlider.value = Model.ProgressToNextProduct;
                _icon.material = _unlockedMaterial;
                _icon.color = _unlockedColor;
                _lockArea.SetActive(false);
            }
            // The last product has no next one to progress toward, so its bar is hidden. Every
            // other tile turns the bar back on, because tiles are reused across models.
            if (ProductIndex == Model.ProductsCount - 1) //Do not show the progress for max product
            {
                _progressSlider.gameObject.SetActive(false);
            }
            else
            {
                _progressSlider.gameObject.SetActive(true);
            }
        }
    }
}
