using Services.Analytics;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// A provider that forwards everything to one analytics SDK. A design event also carries its
    /// value.
    /// </summary>
    public abstract class SdkAnalyticsProvider : IAnalyticsProvider
    {
        protected readonly AnalyticsSdk Sdk;

        protected SdkAnalyticsProvider(string sdkName)
        {
            Sdk = new AnalyticsSdk(sdkName);
        }

        public void Initialize() => Sdk.Initialize();
        public void SetUserId(string userId) => Sdk.SetUserId(userId);
        public void SetCurrencyCode(string currencyCode) => Sdk.SetCurrencyCode(currencyCode);
        public void Pause() => Sdk.Pause();
        public void Resume() => Sdk.Resume();

        public bool SendEvent(IEvent analyticsEvent)
        {
            return Sdk.LogEvent(analyticsEvent.Name, (analyticsEvent as DesignEvent)?.Value);
        }
    }
}
