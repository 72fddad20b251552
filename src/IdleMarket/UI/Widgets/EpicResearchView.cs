/*
 * Fills a premium research card with a localized title, a formatted description, the bonus amount
 * and an icon loaded by name through the injected asset provider.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.IdleMarket.PremiumResearch;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
	public class EpicResearchView : MonoBehaviour
	{
		#region Fields

		[Inject] private IAssetProvider _assetProvider;
		
		[SerializeField] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Image _icon;
		[SerializeField] private TextMeshProUGUI _titleLabel;
        [SerializeField] private TextMeshProUGUI _descLabel;
        
        #endregion
        
        #region Public methods

        public void RefreshData(PremiumResearchStaticModel staticModel, int amount)
        {
	        // A null model leaves every label and the icon unchanged.
	        if (staticModel == null) return;
        
            _amountLabel.text = "+" + amount;

            var id = staticModel.id.ToUpper();
            _titleLabel.text = Language.Get(id, "RESEARCHES");
            
            var desc = Language.Get(staticModel.type.ToString() + "_DESC", "RESEARCHES");
            var shopName = "";
            if (staticModel.shop != "none")
            {
	            shopName = Language.Get(staticModel.shop, "SHOPS").ToLower();
            }
            // The description template gets the bonus as a percentage in {0}, so 0.05 becomes 5,
            // and the lower-cased shop name in {1}, which stays empty when the shop is "none".
            _descLabel.text = string.Format(desc, staticModel.bonus_per_level * 100f, shopName);
            
            _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon);
        }
        
        #endregion
    }
}
