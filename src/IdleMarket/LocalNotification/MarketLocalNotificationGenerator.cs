/*
 * Builds the list of local push notifications to schedule from the current market state. When a
 * MarketSystem exists, a manager notification is always included. A video multiplier notification
 * and a daily reward notification are added only while their remaining time is positive. Each
 * entry gets the app name as title, plus localized subtitle and ticker text looked up from its
 * key.
 */
using System;
using System.Collections.Generic;
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.localpushnotification;
using Zaltanix.IdleMarket.Market;
using Zenject;
using UnityEngine;


namespace Zaltanix.IdleMarket.LocalNotification
{
    public class MarketLocalNotificationGenerator: LocalPushNotificationGenerator
    {
        private bool isDebug = false;
        
        [Inject]  private GameSettings _gameSettings;
        [Inject]  private ServerTimeController _serverTimeController;
        
        public override PendingNotification[] GenerateNotifications()
        {
            MarketSystem market = FindObjectOfType<MarketSystem>();
            // Without a market in the scene nothing is scheduled, and null is returned rather than
            // an empty array.
            if (market == null)
            {
                return null;
            }

            List<PendingNotification> pendingNotifications = new List<PendingNotification>();

            int time = _serverTimeController.GetServerTimestamp();

            float generalManagerDuration = market.GeneralManagerTime;   
            PendingNotification managerNotification = CreateNotification("MANAGER", generalManagerDuration, "MANAGER");
            pendingNotifications.Add(managerNotification);

            MarketModel marketModel = market.GetModel();
            if (marketModel != null)
            {
                // Remaining time is the stored finish timestamp minus server time; e.g. finish
                // 1000 and now 940 gives 60. An expired boost gives zero or less and is skipped.
                int videoPowerUpDuration = marketModel.finishVideoPowerUpTimestamp - time;
                if (videoPowerUpDuration > 0)
                {
                    PendingNotification videoPowerUpNotification = CreateNotification("VIDEO_MULTIPLIER", videoPowerUpDuration, "VIDEO_MULTIPLIER");
                    pendingNotifications.Add(videoPowerUpNotification);
                }
            }
            
            GameplaySystem gameplay = FindObjectOfType<GameplaySystem>();
            if (gameplay != null)
            {
                int videoBonusDuration = gameplay.GetVideoBonusTimeLeft();
                if (videoBonusDuration > 0)
                {
                    PendingNotification videoBonusNotification = CreateNotification("DAILY_REWARD", videoBonusDuration, "VIDEO_REWARD_BONUS");
                    pendingNotifications.Add(videoBonusNotification);
                }
            }
            return pendingNotifications.ToArray();
        }

        /// <summary>
        /// Text comes from the NATIVE language table with the key as prefix, e.g. MANAGER becomes
        /// MANAGER_TITLE and MANAGER_TICKER. trackingType is passed through on its own and need not
        /// match the key.
        /// </summary>
        private PendingNotification CreateNotification(string key, double duration, string trackingType)
        {
            var title = _gameSettings.APP_NAME;
            var subtitle = Language.Get(key+"_TITLE", "NATIVE");
            var ticker = Language.Get(key+"_TICKER", "NATIVE");

            if (isDebug)
            {
                // The debug log treats duration as seconds, e.g. 3725 logs as 1 : 2 : 5.
                TimeSpan t = TimeSpan.FromSeconds( duration );
                Debug.LogError("NOTIFICATION:  TITLE: "+title+" SUBTITLE: "+subtitle+ " DURATION: "+t.Hours + " : " + t.Minutes + " : " + t.Seconds);
            }

            return new PendingNotification(title, subtitle,ticker,trackingType, duration, -1,false);
        }
    }
}
