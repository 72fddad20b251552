namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// A design event: an event name under a hierarchy of categories, with an optional value.
    /// Its name joins the hierarchy and the event name with ':' ("Boosters:BUS:Shown").
    /// </summary>
    public class DesignEvent : IEvent
    {
        public string EventName { get; }
        public float? Value { get; }
        public string[] Hierarchy { get; }

        public string Name => Hierarchy == null || Hierarchy.Length == 0
            ? EventName
            : string.Join(":", Hierarchy) + ":" + EventName;

        public DesignEvent(string eventName, float? value, string[] hierarchy)
        {
            EventName = eventName;
            Value = value;
            Hierarchy = hierarchy;
        }
    }
}
