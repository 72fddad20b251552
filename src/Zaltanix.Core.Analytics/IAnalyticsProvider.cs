namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Something that receives the game's analytics: the controller that routes the events, and
    /// each provider that forwards them to one analytics service.
    /// </summary>
    public interface IAnalyticsProvider
    {
        void Initialize();
        void SetUserId(string userId);
        void SetCurrencyCode(string currencyCode);
        void Pause();
        void Resume();
        bool SendEvent(IEvent analyticsEvent);
    }
}
