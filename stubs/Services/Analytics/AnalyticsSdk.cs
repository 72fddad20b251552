// Stand-in for the analytics SDKs (GameAnalytics, Facebook, AppsFlyer): each instance is one SDK
// that keeps its session state and prints every event it is sent to the console.
using System;

namespace Services.Analytics
{
    public class AnalyticsSdk
    {
        public string Name { get; }
        public bool IsInitialized { get; private set; }
        public bool IsPaused { get; private set; }
        public string UserId { get; private set; }
        public string CurrencyCode { get; private set; }
        public int EventsSent { get; private set; }

        public AnalyticsSdk(string name)
        {
            Name = name;
        }

        public void Initialize()
        {
            IsInitialized = true;
            Print("initialized");
        }

        public void SetUserId(string userId)
        {
            UserId = userId;
        }

        public void SetCurrencyCode(string currencyCode)
        {
            CurrencyCode = currencyCode;
        }

        public void Pause()
        {
            IsPaused = true;
            Print("session paused");
        }

        public void Resume()
        {
            IsPaused = false;
            Print("session resumed");
        }

        /// <summary>Records the event; false when the SDK has not been initialised.</summary>
        public bool LogEvent(string eventName, float? value)
        {
            if (!IsInitialized)
            {
                return false;
            }

            EventsSent++;
            Print(value.HasValue ? $"event {eventName} = {value.Value}" : $"event {eventName}");
            return true;
        }

        private void Print(string text)
        {
            Console.WriteLine($"[{Name}] {text}");
        }
    }
}
