using UnityEngine;

namespace zaltanix.localpushnotification
{
    /// <summary>
    /// A scene object that gives the notifications to schedule when the game goes to the
    /// background; null when it has none to give.
    /// </summary>
    public abstract class LocalPushNotificationGenerator : MonoBehaviour
    {
        public abstract PendingNotification[] GenerateNotifications();
    }
}
