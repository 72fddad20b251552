using System.Collections.Generic;
using System.Linq;

namespace zaltanix.corebase
{
    /// <summary>
    /// One in-app product from the static data.
    /// </summary>
    public class InAppStaticModel
    {
        public string sku;
        /// <summary>
        /// The price shown when the store gives none.
        /// </summary>
        public float pseudoprice;
        public string featured;
        public string icon;
        /// <summary>
        /// Resources the product grants, by resource id.
        /// </summary>
        public Dictionary<string, int> resources = new Dictionary<string, int>();

        public string GetResourceType()
        {
            return resources.Keys.FirstOrDefault();
        }

        public int GetResourceAmount()
        {
            return resources.Values.FirstOrDefault();
        }
    }
}
