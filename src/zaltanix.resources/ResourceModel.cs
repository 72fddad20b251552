using System;

namespace zaltanix.resources
{
    /// <summary>
    /// The amount of one resource (such as "gems") that the player owns.
    /// </summary>
    [Serializable]
    public class ResourceModel
    {
        public int Value;
    }
}
