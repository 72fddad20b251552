using Services.Achievements;
using UnityEngine;
using Zaltanix.Frameworks.Achievements.Model;

namespace Zaltanix.Frameworks.Achievements.Systems
{
    /// <summary>
    /// Reports unlocked achievements to the platform under the ids that the container gives. A name
    /// without a platform id is not reported.
    /// </summary>
    public class AchievementSystem : IAchievementSystem
    {
        private readonly IAchievementsContainer _container;

        public AchievementSystem(IAchievementsContainer container)
        {
            _container = container;
        }

        public void Unlock(string name)
        {
            string nativeId = _container.GetAchivementNativeId(name);
            if (string.IsNullOrEmpty(nativeId))
            {
                Debug.Log($"#Achievements# {name} has no platform id; not reported.");
                return;
            }

            AchievementPlatform.Unlock(nativeId);
        }
    }
}
