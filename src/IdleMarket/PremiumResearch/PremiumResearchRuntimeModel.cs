using System.Collections.Generic;

namespace Zaltanix.IdleMarket.PremiumResearch
{
    /// <summary>
    /// The combined effect of the premium researches the player owns.
    /// </summary>
    public class PremiumResearchRuntimeModel
    {
        /// <summary>
        /// Probability (0..1) that a car brings more than two people.
        /// </summary>
        public float probailityTwoPeopleInside;

        private readonly Dictionary<string, float> _speedMultipliers = new Dictionary<string, float>();

        /// <summary>
        /// Exactly 1 for a shop without premium speed research.
        /// </summary>
        public float GetSpeedMultiplier(string zoneId)
        {
            return _speedMultipliers.TryGetValue(zoneId, out float multiplier) ? multiplier : 1f;
        }

        public void Clear()
        {
            probailityTwoPeopleInside = 0f;
            _speedMultipliers.Clear();
        }

        public void Add(PremiumResearchStaticModel research, int level)
        {
            switch (research.type)
            {
                case "SPEED":
                    _speedMultipliers[research.shop] = GetSpeedMultiplier(research.shop) + research.bonus_per_level * level;
                    break;
                case "CLIENTS":
                    probailityTwoPeopleInside += research.bonus_per_level * level;
                    break;
            }
        }
    }
}
