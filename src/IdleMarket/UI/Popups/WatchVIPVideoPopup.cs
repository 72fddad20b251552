/*
 * Offers a VIP reward for watching a video ad. Callers pick the money or gem view with RewardMoney
 * or RewardGems. The watch button records a server timestamp and starts the ad, and the finish
 * callback may claim the newest VIP car's reward before hiding. Closing without a counted watch
 * empties that car and makes it leave.
 */
using Zaltanix.Core.Game.Utils;
using Zaltanix.Frameworks.Assertion.Systems;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.Utils;
using Zaltanix.IdleMarket.VIP;
using zaltanix.video;
using UnityEngine;
using Zenject;
using TMPro;
using zaltanix.coreserver.controllers;
using DG.Tweening;

namespace Zaltanix.IdleMarket.UI.Popups
{
    public class WatchVIPVideoPopup : MarketPopup
    {
        [Header("Money")]
        [SerializeField] private GameObject _moneyArea;
        [SerializeField] private TextMeshProUGUI _moneyLabel;

        [Header("Gems")]
        [SerializeField] private GameObject _gemsArea;
        [SerializeField] private TextMeshProUGUI _gemsLabel;

        [Header("Inputs")]
        [SerializeField] private MarketButton _watchVideoButton;

        [Inject] protected VIPSystem VIPSystem { get; private set; }
        [Inject] protected VideoAdSystem VideoSystem { get; private set; }
        [Inject] protected ServerTimeController _serverTimeController;
        [Inject] protected UISystem UISystem { get; private set; }
        [Inject] protected IAssertionSystem Assert { get; private set; }

        /// <summary>
        /// Reset in InitializeInternal and read on close to decide whether the VIP car is sent
        /// away.
        /// </summary>
        private bool _hasWatchedVideo;
        private int _videoStartTimestamp;

        protected override void InitializeInternal()
        {
            _hasWatchedVideo = false;
        }

        protected override void SubscribeToEventsInternal()
        {
            _watchVideoButton.onClick.AddListener(OnWatchVideoButtonClickedEvent);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            _watchVideoButton.onClick.RemoveListener(OnWatchVideoButtonClickedEvent);
        }

        public void RewardMoney(float multiplier)
        {
            _moneyArea.SetActive(true);
            _gemsArea.SetActive(false);
            // The label shows the reward VIPSystem computes for the given multiplier, in short
            // unit form.
            var reward = VIPSystem.CalculateMoneyReward(multiplier);
            _moneyLabel.text = reward.ToShortUnitWithUnits();
        }

        public void RewardGems(int amount)
        {
            _moneyArea.SetActive(false);
            _gemsArea.SetActive(true);
            _gemsLabel.text = amount.ToString();
        }

        protected override void OnCloseButtonClickedInternal()
        {
            if (!_hasWatchedVideo)
            {
                MakeCarLeaveParking();
            }
        }

        private void MakeCarLeaveParking()
        {
            CarVIPController vipCar = VIPSystem.FindCar(VIPSystem.NewestVIPCarId);
            // IsNotEqual returns false when the car lookup yields null, and the method then stops
            // without moving anything.
            if (!Assert.IsNotEqual(vipCar, null, "VIP car not found when making it leave the parking not watching video."))
            {
                return;
            }
            vipCar.RemovePeopleInside();
            vipCar.ExitParking();
        }

        private void OnWatchVideoButtonClickedEvent()
        {
            // Taken before the ad starts so that OnVideoFinished can measure how long a failed ad
            // ran.
            _videoStartTimestamp = _serverTimeController.GetServerTimestamp();
            VideoSystem.ShowVideo("VIP", OnVideoFinished);
        }

        private void OnVideoFinished(bool success)
        {
            if (!success)
            {
                // A failed ad still counts after 15 server-timestamp units. If it started at 1000,
                // a failure at 1010 gives 1015 > 1010 and no reward, while a failure at 1020 still
                // claims the reward.
                if (_videoStartTimestamp + 15 > _serverTimeController.GetServerTimestamp())
                {
                    _hasWatchedVideo = false;
                    UISystem.Popups.HideCurrentPopup();
                    return;
                }
            }
            // Reached on success or on a late failure. The flag is set before hiding, so any later
            // close leaves the car parked.
            _hasWatchedVideo = true;
            VIPSystem.ClaimCarReward(VIPSystem.NewestVIPCarId);
            UISystem.Popups.HideCurrentPopup();
        }
    }
}
