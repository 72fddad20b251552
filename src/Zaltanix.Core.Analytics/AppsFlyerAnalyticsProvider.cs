namespace Zaltanix.Core.Analytics
{
    /// <summary>Sends the game's analytics to the AppsFlyer SDK.</summary>
    public class AppsFlyerAnalyticsProvider : SdkAnalyticsProvider
    {
        public AppsFlyerAnalyticsProvider() : base("AppsFlyer")
        {
        }
    }
}
