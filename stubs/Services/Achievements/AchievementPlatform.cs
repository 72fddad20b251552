// Stand-in for the platform achievement services (Google Play Games, Game Center): keeps the ids
// that were unlocked and prints each new unlock.
using System;
using System.Collections.Generic;

namespace Services.Achievements
{
    public static class AchievementPlatform
    {
        private static readonly HashSet<string> _unlocked = new HashSet<string>();

        public static IReadOnlyCollection<string> Unlocked => _unlocked;

        /// <summary>Unlocks the achievement; false when it was unlocked already.</summary>
        public static bool Unlock(string achievementId)
        {
            if (!_unlocked.Add(achievementId))
            {
                return false;
            }

            Console.WriteLine($"[Achievements] unlocked {achievementId}");
            return true;
        }
    }
}
