namespace Zaltanix.IdleMarket.Model
{
    /// <summary>
    /// One market evolution ("evolutions" in the static data).
    /// </summary>
    public class MarketEvolutionModel
    {
        /// <summary>
        /// The decoration scene loaded additively for this evolution.
        /// </summary>
        public string scene;
        public double multiplier;
        public double price;
    }
}
