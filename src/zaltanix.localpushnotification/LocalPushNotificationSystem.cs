/*
 * Subscribes on construction to GameGoesToBackgroundEvent on the message bus; each time the game
 * goes to the background, the notifications scheduled before are cancelled and each active
 * LocalPushNotificationGenerator in the loaded scenes is asked for a new set, which is scheduled
 * field by field.
 */
using Game.Scripts.Events;
using Services.Push;
using UnityEngine;
using Zaltanix.Messaging;

namespace zaltanix.localpushnotification
{
    /// <summary>
    /// When the game goes to the background, replaces the notifications scheduled before with the
    /// ones that the generators in the scene give now.
    /// </summary>
    public class LocalPushNotificationSystem
    {
        public LocalPushNotificationSystem(IMessageBus messageBus)
        {
            messageBus.Subscribe<GameGoesToBackgroundEvent>(OnGameGoesToBackground);
        }

        private void OnGameGoesToBackground(IMessageBusEvent eventData)
        {
            ScheduleNotifications();
        }

        private void ScheduleNotifications()
        {
            // Cancelling before any scheduling keeps a second trip to the background from adding
            // the same reminders again beside the earlier ones.
            LocalNotifications.CancelAll();

            foreach (LocalPushNotificationGenerator generator in Object.FindObjectsOfType<LocalPushNotificationGenerator>())
            {
                PendingNotification[] notifications = generator.GenerateNotifications();
                // A generator with nothing to give returns null and is skipped; an empty array
                // schedules nothing either.
                if (notifications == null)
                {
                    continue;
                }

                foreach (PendingNotification notification in notifications)
                {
                    LocalNotifications.Schedule(notification.title, notification.subtitle, notification.ticker,
                        notification.trackingType, notification.delaySeconds, notification.id, notification.repeats);
                }
            }
        }
    }
}
