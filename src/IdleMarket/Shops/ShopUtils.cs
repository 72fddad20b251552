using System;
using Zaltanix.IdleMarket.UI;

namespace Zaltanix.IdleMarket.Shops
{
    public static class ShopUtils
    {
        /// <summary>A zone id such as "BAKERY" gives ShopType.Bakery; an id that names no shop type gives ShopType.Default.</summary>
        public static ShopType ConvertToShopType(string zoneId)
        {
            return Enum.TryParse(zoneId, true, out ShopType shopType) ? shopType : ShopType.Default;
        }
    }
}
