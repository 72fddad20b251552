using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// One item template of the static data.
    /// </summary>
    public class ItemStaticModel
    {
        public enum ItemType
        {
            Common,
            Rare,
            Epic
        }

        public string id;
        public ItemType type;
        public List<ItemCategory> categories = new List<ItemCategory>();
        public string descriptionKey;
    }
}
