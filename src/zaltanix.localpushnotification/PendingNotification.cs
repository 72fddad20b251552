namespace zaltanix.localpushnotification
{
    /// <summary>
    /// A local notification to be scheduled, firing delaySeconds after it is scheduled. ticker is
    /// the status-bar text; trackingType tells which reminder it is. An id of -1 lets the system
    /// choose one; repeats makes it fire again every delaySeconds.
    /// </summary>
    public class PendingNotification
    {
        public readonly string title;
        public readonly string subtitle;
        public readonly string ticker;
        public readonly string trackingType;
        public readonly double delaySeconds;
        public readonly int id;
        public readonly bool repeats;

        public PendingNotification(string title, string subtitle, string ticker, string trackingType, double delaySeconds, int id, bool repeats)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.ticker = ticker;
            this.trackingType = trackingType;
            this.delaySeconds = delaySeconds;
            this.id = id;
            this.repeats = repeats;
        }
    }
}
