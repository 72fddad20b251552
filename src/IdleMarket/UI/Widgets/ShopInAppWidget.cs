/*
 * Displays one in-app purchase offer and runs its purchase. SetInApp must be called first, because
 * Refresh and BuyInApp do nothing until a model is set. Refresh fills in the amount, featured
 * badge, icon and price, taking the price from the native store entry for the model's SKU when one
 * is known. BuyInApp shows a waiting popup and hands the purchase to the in-app system. Its
 * callback closes that popup, then either plays a gems reward effect or shows an error popup.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.UI.Graph;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.IdleMarket.Model;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class ShopInAppWidget : MonoBehaviour
    {
        public CanvasGroup          Content;

        [SerializeField]
        private TextMeshProUGUI     _amountLabel;
        [SerializeField]
        private TextMeshProUGUI     _priceLabel;
        [SerializeField]
        private Image               _icon;

        [SerializeField]
        private Image               _featuredFrame;
        [SerializeField]
        private TextMeshProUGUI     _featuredLabel;

        [Inject] private DiContainer                _zenject;
        [Inject] private MarketGameStaticModel      _marketGameStaticModel;
        [Inject] private zaltanix.inapp.InAppSystem         _inAppSystem;
        [Inject] private zaltanix.inapp.NativeInAppSystem   _nativeInAppSystem;
        [Inject] protected UISystem         _uiSystem;
        [Inject] private IColorLibrary      _colorLibrary;
        [Inject] private IAssetProvider     _assetProvider;

        /// <summary>
        /// Set by SetInApp and read by every display and purchase step below.
        /// </summary>
        private zaltanix.corebase.InAppStaticModel            _inAppStaticModel;

        public void SetInApp(zaltanix.corebase.InAppStaticModel inApp)
        {
            _inAppStaticModel = inApp;
        }

        public void Refresh()
        {
            if (_inAppStaticModel == null)
            {
                return;
            }
            SetData(_inAppStaticModel.GetResourceType(), _inAppStaticModel.GetResourceAmount(), _inAppStaticModel.featured);
        }

        public void BuyInApp()
        {
            if (_inAppStaticModel == null)
            {
                return;
            }
            
            _uiSystem.Popups.ShowWaitingServerResponsePopup();
            // The waiting popup stays open until OnInAppPurchaseFinished runs and hides it.
            _inAppSystem.Purchase(_inAppStaticModel, "PREMIUM_RESEARCH", OnInAppPurchaseFinished);
        }

        private void SetData(string resourceId, int amount, string featured)
        {
            _amountLabel.text = amount.ToDotSeparated();
            
            // A non-empty featured value is the key for both the badge colour and its localized
            // text. Null or empty hides the badge.
            if (!string.IsNullOrEmpty(featured))
            {
                _featuredFrame.gameObject.SetActive(true);
                _featuredFrame.color = _colorLibrary.GetAssociatedColor(featured);
                _featuredLabel.text = Language.Get(featured);
            }
            else
            {
                _featuredFrame.gameObject.SetActive(false);
            }
            
            _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(_inAppStaticModel.icon);
            SetPrice();
        }

        private void SetPrice()
        {
            string price;
            zaltanix.inapp.NativeInApp  nativeInApp = null;
            // The native store entry, looked up by SKU, takes priority, and its price string is
            // shown as is.
            if (_nativeInAppSystem.nativeInApps.TryGetValue(_inAppStaticModel.sku, out nativeInApp))
            {
                // A store price value of zero shows the localized free label instead of the store
                // string.
                if (nativeInApp.priceValue == 0)
                {
                    price = Language.Get("UI_SHOP_FREE");
                }
                else
                {
                    price = nativeInApp.price;
                }
            }
            else
            {
                // Without a store entry the configured pseudoprice is used: 0 shows the free
                // label, and 5 shows "5$".
                if (_inAppStaticModel.pseudoprice == 0)
                {
                    price = Language.Get("UI_SHOP_FREE");
                }
                else
                {
                    price = _inAppStaticModel.pseudoprice + "$";
                }
            }

            _priceLabel.text = price;
        }

        private void OnInAppPurchaseFinished(zaltanix.coreserver.calls.inapp.CallInApp call)
        {
            _uiSystem.Popups.HideCurrentPopup();
            // Result 1 plays the reward effect with the model's resource amount, and result 2
            // shows the error. Any other result only closes the waiting popup.
            switch (call.result)
            {
                case 1:
                    var amount = _inAppStaticModel.GetResourceAmount();
                    ShowFlyingGems(amount);
                    break;
                case 2:
                    OnPurchaseError();
                    break;
            }
        }

        /// <summary>
        /// Waits 0.1 s, hides whatever popup is current, waits another 0.1 s and then shows the
        /// error popup. The error therefore appears about 0.2 s after the callback.
        /// </summary>
        private void OnPurchaseError()
        {
            Sequence sequence = DOTween.Sequence();
            sequence.SetId("UI");
            sequence.AppendInterval(0.1f);
            sequence.AppendCallback(() =>
            {
                _uiSystem.Popups.HideCurrentPopup();
            });
            sequence.AppendInterval(0.1f);
            sequence.AppendCallback(() =>
            {
                _uiSystem.Popups.ShowErrorPopup();
            });
            sequence.Play();
        }

        private void ShowFlyingGems(int gemsAmount)
        {
            // The explosion plays first, then the gem count is added with an animation starting
            // from Vector2.zero.
            _uiSystem.Effects.ShowGemsExplosion();
            _uiSystem.Effects.AddGemsAnimated(gemsAmount, Vector2.zero);
        }
    }
}
