/*
 * Implements the provider interface by writing each call to the Unity console with a #Analytics#
 * prefix, so nothing reaches an analytics service.
 */
using UnityEngine;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Logs the analytics calls to the console, for runs without the SDKs.
    /// </summary>
    public class EditorAnalyticsProvider : IAnalyticsProvider
    {
        public void Initialize() => Debug.Log("#Analytics# Editor provider initialized.");
        public void SetUserId(string userId) => Debug.Log($"#Analytics# User id: {userId}");
        public void SetCurrencyCode(string currencyCode) => Debug.Log($"#Analytics# Currency code: {currencyCode}");
        public void Pause() => Debug.Log("#Analytics# Paused.");
        public void Resume() => Debug.Log("#Analytics# Resumed.");

        public bool SendEvent(IEvent analyticsEvent)
        {
            Debug.Log($"#Analytics# Event: {analyticsEvent.Name}");
            // Always reports success, so a caller never sees a failed send from this provider.
            return true;
        }
    }
}
