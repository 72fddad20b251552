using UnityEngine;
using Zaltanix.IdleMarket.Events;
using Zaltanix.Messaging;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Tutorial;
using Zaltanix.IdleMarket.UI;

namespace Zaltanix.IdleMarket.Utils
{
	public class ReviewSystem
	{
        private const int AskCountMax = 3;
        private const string AskForReviewOnShopBuildKey = "REVIEW_ASK_ON_SHOP_BUILD";
        private const string ReviewTitleKey = "REVIEW_TITLE";
        private const string ReviewMessageKey = "REVIEW_DESCRIPTION";
        private const string AskCountKey = "REVIEW_ASK_COUNT";
        private const string HasReviewedKey = "REVIEW_HAS_REVIEWED";
        private const string GooglePlayAppURL = "market://details?id=APP_PACKAGE_ID";

        protected MarketSystem MarketSystem { get; private set; }
        protected UISystem UISystem { get; private set; }
        protected IMessageBus MessageBus { get; private set; }
        protected TutorialSystem TutorialSystem { get; private set; }

        public bool HasToAskForReviewOnShopBuild
        {
            get => PlayerPrefs.GetInt(AskForReviewOnShopBuildKey) == 1;
            set => PlayerPrefs.SetInt(AskForReviewOnShopBuildKey, value ? 1 : 0);
        }

        public int AskCount
        {
            get => PlayerPrefs.GetInt(AskCountKey);
            private set => PlayerPrefs.SetInt(AskCountKey, value);
        }

        public bool HasReviewed
        {
            get => PlayerPrefs.GetInt(HasReviewedKey) == 1;
            private set => PlayerPrefs.SetInt(HasReviewedKey, value ? 1 : 0);
        }

        public ReviewSystem(MarketSystem marketSystem, UISystem uiSystem, IMessageBus messageBus, TutorialSystem tutorialSystem)
        {
            MarketSystem = marketSystem;
            UISystem = uiSystem;
            MessageBus = messageBus;
            TutorialSystem = tutorialSystem;

            MessageBus.Subscribe<ShopBuildEvent>(OnGeneratorLeveledUp);
        }

        public void AskForReview(System.Action onFinished = null)
        {
            if (AskCount >= AskCountMax)
            {
                Debug.Log("#Review# Review has been asked too many times. Ignoring review request.");
                onFinished?.Invoke();
                return;
            }

            if (HasReviewed)
            {
                Debug.Log("#Review# User has already reviewed the game. Ignoring review request.");
                onFinished?.Invoke();
                return;
            }
            
#if UNITY_ANDROID
            AskCount++;
            AskForAndroidReview(onFinished);
#else
            onFinished?.Invoke();
#endif
        }

        private void OnGeneratorLeveledUp(IMessageBusEvent eventData)
        {
            if (!HasToAskForReviewOnShopBuild)
            {
                return;
            }

            if (TutorialSystem.IsAnyTutorialRunning)
            {
                return;
            }

            if (eventData is not ShopBuildEvent parsedData)
            {
                return;
            }

            GeneratorModel shopModel = MarketSystem.FindModel(parsedData.Generator.GetId());
            if (shopModel == null)
            {
                return;
            }

            bool isFirstLevel = shopModel.level == 1;

            if (isFirstLevel)
            {
                OnShopBuilt(shopModel);
            }
        }

        private void OnShopBuilt(GeneratorModel model)
        {
            AskForReview();
        }

        [System.Diagnostics.Conditional("UNITY_ANDROID")]
        private void AskForAndroidReview(System.Action onFinished = null)
        {
            UISystem.Popups.ShowBinaryChoicePopup(ReviewTitleKey, ReviewMessageKey, () =>
            {
                HasReviewed = true;
                Application.OpenURL(GooglePlayAppURL);
                UISystem.Popups.HideCurrentPopup();
                onFinished?.Invoke();
            }, () =>
            {
                onFinished?.Invoke();
            });
        }
	}
}
