/*
 * Offers a booster in exchange for a video ad. SetBoosterType picks the booster, rolls its reward
 * amount once and fills the localized title, description and bonus text. The watch button passes
 * that same amount to BoostersSystem and hides the popup, and closing without watching dismisses
 * the booster.
 */
using zaltanix.ui;
using System;
using UnityEngine;
using Zaltanix.IdleMarket.Boosters;
using Zaltanix.IdleMarket.UI.Buttons;
using Zenject;
using TMPro;
using Zaltanix.IdleMarket.Model;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Sirenix.OdinInspector;

namespace Zaltanix.IdleMarket.UI.Popups
{
    public class WatchVideoForBoosterPopup : MarketPopup
    {
        protected BoosterType BoosterType {get; private set;}

        [TabGroup("Buttons")]
        [SerializeField] private MarketButton WatchVideoButton = default;

        [TabGroup("Labels")]
        [SerializeField] private TextLocalize TitleLabel = default;
        [TabGroup("Labels")]
        [SerializeField] private TextLocalize DescriptionLabel = default;
        [TabGroup("Labels")]
        [SerializeField] private TextMeshProUGUI BonusDescriptionLabel = default;

        [Inject] protected UISystem UISystem { get; private set; }
        [Inject] protected BoostersSystem BoostersSystem { get; private set; }
        [Inject] protected MarketGameStaticModel StaticModel { get; private set; }
        
        /// <summary>
        /// Rolled in SetBoosterType and reused on watch, so the amount shown in the bus text is the
        /// amount passed on.
        /// </summary>
        private int _rewardAmount = default;
        private bool _hasWatchedVideo = default;

        public void SetBoosterType(BoosterType boosterType)
        {
            // Static booster data is keyed by the upper-cased enum name, so BoosterType.Bus looks
            // up "BUS".
            var boosterModel = StaticModel.GetBooster(boosterType.ToString().ToUpper());
            BoosterType = boosterType;
            _rewardAmount = BoostersSystem.CalculateRandomRewardAmount(boosterType);
            // Each new booster starts unwatched, so closing the popup dismisses it.
            _hasWatchedVideo = false;
            var title = string.Empty;
            var description = string.Empty;
            var bonusDescription = string.Empty;
            switch (boosterType)
            {
                case BoosterType.Bus:
                    title = "BUS_BOOSTER_TITLE";
                    description = "BUS_BOOSTER_DESCRIPTION";
                    // N0 prints the whole amount with group separators and no decimals, for
                    // example 12500 as "12,500" under an English culture.
                    bonusDescription = string.Format(Language.Get("BUS_BOOSTER_BONUS_DESCRIPTION", "UI"), _rewardAmount.ToString("N0"));
                    break;
                case BoosterType.Shops:
                    title = "SHOPS_BOOSTER_TITLE";
                    description = "SHOPS_BOOSTER_DESCRIPTION";
                    // Shops and checkouts describe their bonus as a duration built from the
                    // booster's min_value, not from the rolled amount.
                    bonusDescription = string.Format(Language.Get("SHOPS_BOOSTER_BONUS_DESCRIPTION", "UI"), boosterModel.min_value.ToLongReadableTime(-1, TIME_UNIT.Hour, TIME_UNIT.Default));
                    break;
                case BoosterType.Checkouts:
                    title = "CHECKOUTS_BOOSTER_TITLE";
                    description = "CHECKOUTS_BOOSTER_DESCRIPTION";
                    bonusDescription = string.Format(Language.Get("CHECKOUTS_BOOSTER_BONUS_DESCRIPTION", "UI"), boosterModel.min_value.ToLongReadableTime(-1, TIME_UNIT.Hour, TIME_UNIT.Default));
                    break;
            }
            // A type outside the three cases leaves all three texts empty.
            TitleLabel.key = title;
            DescriptionLabel.key = description;
            BonusDescriptionLabel.text = bonusDescription;
            TitleLabel.Localize();
            DescriptionLabel.Localize();
        }

        protected override void SubscribeToEventsInternal()
        {
            WatchVideoButton.onClick.AddListener(OnWatchVideoButtonClicked);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            WatchVideoButton.onClick.RemoveListener(OnWatchVideoButtonClicked);
        }

        protected override void OnCloseButtonClickedInternal()
        {
            if (!_hasWatchedVideo)
            {
                BoostersSystem.DismissBooster(BoosterType);
            }
        }

        private void OnWatchVideoButtonClicked()
        {
            // Marked first so that any later close handling does not dismiss a booster that was
            // already claimed.
            _hasWatchedVideo = true;
            BoostersSystem.WatchVideoForBooster(BoosterType, _rewardAmount);
            UISystem.Popups.HideCurrentPopup();
        }
    }
}
