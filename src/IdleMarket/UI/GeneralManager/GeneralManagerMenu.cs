/*
 * Menu for buying the general manager in-app item. At initialization it fills the price label from
 * the native store entry for InAppSKU, falling back to the static model's pseudo-price. Each time
 * the menu gains focus it shows either the buy area or the obtained area, depending on
 * MarketSystem.HasGeneralManager. A purchase shows a waiting popup, calls InAppSystem, then either
 * refreshes the visuals or replaces the waiting popup with an error popup.
 */
using zaltanix.corebase;
using zaltanix.inapp;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI.Buttons;
using zaltanix.ui;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using UnityEngine;
using Zenject;
using Zaltanix.IdleMarket.Model;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.GeneralManager
{
  public class GeneralManagerMenu : MarketMenu
  {
    [Inject] private InAppSystem _inAppSystem;
    [Inject] private MarketGameStaticModel _marketGameStaticModel;
    [Inject] protected NativeInAppSystem NativeInAppSystem { get; private set; }
    [Inject] protected IGameStaticModel GameStaticModel { get; private set; }
    [Inject] protected Market.MarketSystem MarketSystem { get; private set; }

    [Header("Parameters")] 
    public string InAppSKU;

    [Header("References")] 
    [SerializeField] private CanvasGroup _headerArea;
    [SerializeField] private CanvasGroup _bodyArea;
    [SerializeField] private Slider _slider;

    [Header("Buy Area")]
    [SerializeField] private CanvasGroup _buyArea;
    [SerializeField] private MarketButton _buyButton;
    [SerializeField] private TextMeshProUGUI _priceLabel;

    [Header("Obtained Area")]
    [SerializeField] private CanvasGroup _obtainedArea;

    protected override void InitializeInternal()
    {
      // A native store entry wins because it carries the localized store price string. Otherwise
      // the static model's pseudoprice is shown with "$" appended.
      if (NativeInAppSystem.nativeInApps.TryGetValue(InAppSKU, out var nativeApp))
        _priceLabel.text = nativeApp.price;
      else
      {
        var inAppStaticModel = GameStaticModel.GetInApp(InAppSKU);
        _priceLabel.text = inAppStaticModel.pseudoprice + "$";
      }
    }

    public override void GetFocus()
    {
      base.GetFocus();
      
      // Refreshing on focus picks up a manager that was obtained while this menu was not focused.
      RefreshVisuals();
    }

    private void RefreshVisuals()
    {
      var hasManager = MarketSystem.HasGeneralManager;
      
      _buyArea.gameObject.SetActive(!hasManager);
      _obtainedArea.gameObject.SetActive(hasManager);

      // The slider is drawn full when the manager is owned and at 0.2 when it is not.
      if (hasManager)
        _slider.value = 1;
      else _slider.value = 0.2f;
    }


    protected override Sequence HideAnimatedInternal(float duration = 0.2f)
    {
      return UIAnimations.HideMenu(_headerArea, new[] { _bodyArea }, duration);
    }

    protected override Sequence ShowAnimatedInternal(float duration = 0.2f)
    {
      return UIAnimations.ShowMenu(_headerArea, new[] { _bodyArea }, duration);
    }

    protected override void SubscribeToEventsInternal()
    {
      _buyButton.onClick.AddListener(OnBuyButtonClicked);
    }

    protected override void UnSubscribeToEventsInternal()
    {
      _buyButton.onClick.RemoveListener(OnBuyButtonClicked);
    }

    private void OnBuyButtonClicked()
    {
      // The waiting popup appears first. The 0.5 second interval passes before the purchase
      // request starts.
      DOTween.Sequence()
        .SetId("UI")
        .AppendCallback(() => { UiSystem.Popups.ShowWaitingServerResponsePopup(); })
        .AppendInterval(0.5f)
        .AppendCallback(() =>
        {
          var inAppStaticModel = _marketGameStaticModel.GetInApp(InAppSKU);
          // "GENERAL_MANAGER" is passed as the purchase's second argument, and OnPurchaseEnds
          // receives the completed call.
          _inAppSystem.Purchase(inAppStaticModel, "GENERAL_MANAGER", OnPurchaseEnds);
        })
        .Play();
    }

    private void OnPurchaseEnds(CallInApp call)
    {
      // Only SERVER_ERROR and SUCCESS are matched. Results other than these two match no case, so
      // nothing runs for them here.
      switch (call.result)
      {
        case CallResult.SERVER_ERROR:
          OnBuyFails();
          break;
        
        case CallResult.SUCCESS:
          OnBuySuccess();
          break;
      }
    }

    private void OnBuySuccess()
    {
      // Closes the waiting popup opened at the start of the purchase.
      UiSystem.Popups.HideCurrentPopup();
      
      // Market visuals are refreshed before this menu's own visuals, and HasGeneralManager then
      // swaps the buy area for the obtained area.
      MarketSystem.RefreshMarketVisuals();
      RefreshVisuals();
    }

    private void OnBuyFails()
    {
      // The waiting popup is hidden first, and the 0.2 second gap separates its closing from the
      // error popup opening.
      DOTween.Sequence()
        .SetId("UI")
        .AppendCallback(() => UiSystem.Popups.HideCurrentPopup())
        .AppendInterval(0.2f)
        .AppendCallback(() => UiSystem.Popups.ShowErrorPopup())
        .Play();
    }
  }
}
