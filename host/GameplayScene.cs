using UnityEngine;
using Zaltanix.IdleMarket.Evolution;

namespace IdleMarket.Host
{
    /// <summary>The market scene's objects for evolution, money vans, VIP cars, boosters and the welcome back.</summary>
    public static class GameplayScene
    {
        public static void Build()
        {
            Placeholders.Scene<EvolutionAnimationController>("EvolutionAnimationController");
        }
    }
}
