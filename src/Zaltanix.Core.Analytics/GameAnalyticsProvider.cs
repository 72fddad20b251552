namespace Zaltanix.Core.Analytics
{
    /// <summary>Sends the game's analytics to the GameAnalytics SDK.</summary>
    public class GameAnalyticsProvider : SdkAnalyticsProvider
    {
        public GameAnalyticsProvider() : base("GameAnalytics")
        {
        }
    }
}
