namespace Zaltanix.Core.Analytics
{
    /// <summary>Sends the game's analytics to the Facebook SDK.</summary>
    public class FacebookAnalyticsProvider : SdkAnalyticsProvider
    {
        public FacebookAnalyticsProvider() : base("Facebook")
        {
        }
    }
}
