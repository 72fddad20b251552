// Stand-in for the operating system's local notifications (Android notification manager, iOS
// UserNotifications): it keeps what was scheduled, with the time at which it would fire.
using System;
using System.Collections.Generic;

namespace Services.Push
{
    public class ScheduledNotification
    {
        public int id;
        public string title;
        public string body;
        public string ticker;
        public string data;
        public DateTime fireTime;
        public bool repeats;
    }

    public static class LocalNotifications
    {
        private static readonly List<ScheduledNotification> _scheduled = new List<ScheduledNotification>();
        private static int _nextId = 1;

        public static IReadOnlyList<ScheduledNotification> Scheduled => _scheduled;

        /// <summary>Schedules a notification delaySeconds from now; an id below 0 gets a new one.</summary>
        public static int Schedule(string title, string body, string ticker, string data, double delaySeconds, int id, bool repeats)
        {
            if (id < 0)
            {
                id = _nextId++;
            }

            _scheduled.Add(new ScheduledNotification
            {
                id = id, title = title, body = body, ticker = ticker, data = data,
                fireTime = DateTime.UtcNow.AddSeconds(delaySeconds), repeats = repeats
            });
            Console.WriteLine($"[Push] scheduled #{id} \"{title}: {body}\" in {delaySeconds:0} s");
            return id;
        }

        public static void CancelAll()
        {
            _scheduled.Clear();
        }
    }
}
