namespace Zaltanix.IdleMarket.PremiumResearch
{
    /// <summary>
    /// A premium research the player owns.
    /// </summary>
    public class PremiumResearchDynamicModel
    {
        public int level = 1;
    }
}
