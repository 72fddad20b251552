using UnityEngine;

namespace Zaltanix.Core.Analytics.Events
{
    /// <summary>
    /// A milestone that is reported once per install: whether it has been sent is kept in
    /// PlayerPrefs under a key made from its id.
    /// </summary>
    public class MilestoneEvent : IEvent
    {
        public readonly string id;

        public MilestoneEvent(string id)
        {
            this.id = id;
        }

        public string Name => id;

        public bool HasBeenSentBefore
        {
            get => PlayerPrefs.GetInt("ANALYTICS_MILESTONE_" + id) == 1;
            set => PlayerPrefs.SetInt("ANALYTICS_MILESTONE_" + id, value ? 1 : 0);
        }
    }
}
