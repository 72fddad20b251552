namespace Zaltanix.IdleMarket.PremiumResearch
{
    /// <summary>
    /// One premium ("epic") research from the static data.
    /// </summary>
    public class PremiumResearchStaticModel
    {
        public string id;
        /// <summary>
        /// "SPEED" (faster employees at <see cref="shop"/>), "CLIENTS" (bigger groups) or "MANAGER".
        /// </summary>
        public string type;
        /// <summary>
        /// The shop it acts on, or "none".
        /// </summary>
        public string shop;
        public float bonus_per_level;
        public string icon;
    }
}
