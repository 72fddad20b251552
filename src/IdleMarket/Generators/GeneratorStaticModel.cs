using System.Collections.Generic;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// One generator ("generators" in the static data): the parking, a shop or a checkout.
    /// Prices grow geometrically with the level or the count bought.
    /// </summary>
    public class GeneratorStaticModel
    {
        /// <summary>
        /// "parking", "shop" or "checkout".
        /// </summary>
        public string type;
        /// <summary>
        /// Unlock order of the shops (also gives each shop its visit bit).
        /// </summary>
        public int order;
        /// <summary>
        /// Pool prefab name of the controller.
        /// </summary>
        public string controller;
        public int initial_level;
        public int max_level;
        /// <summary>
        /// Price to go from level 0 to 1, and its growth per level.
        /// </summary>
        public double price;
        public double price_factor;
        /// <summary>
        /// Per level: money per customer for a shop, customers per minute for a checkout, cars per
        /// minute for the parking.
        /// </summary>
        public double production;
        /// <summary>
        /// Seconds an employee takes to serve one customer.
        /// </summary>
        public double time_to_produce;
        public double employee_price;
        public double employee_price_factor;
        public double research_price;
        public double research_price_factor;
        public int max_research_level;
        /// <summary>
        /// Speed added per research level (0.1 = 10% faster).
        /// </summary>
        public double research_bonus;
        public List<GeneratorProductStaticModel> products = new List<GeneratorProductStaticModel>();
    }

    /// <summary>
    /// One step of a generator's product ladder.
    /// </summary>
    public class GeneratorProductStaticModel
    {
        /// <summary>
        /// Generator level from which this product is sold.
        /// </summary>
        public int level;
        public double multiplier;
        public string icon;
        /// <summary>
        /// Visual prefab under Resources "Restaurant/".
        /// </summary>
        public string prefab;
    }
}
