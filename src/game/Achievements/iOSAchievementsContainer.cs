/*
 * Maps the same achievement names as the Android lookup to the identifiers used on iOS; callers
 * pass only the name, so a name added to one class but not the other quietly resolves to an empty
 * string on that platform.
 */
using Zaltanix.Frameworks.Achievements.Model;

namespace zaltanix.game.Achievements
{
    public class iOSAchievementsContainer : IAchievementsContainer
    {
        public string GetAchivementNativeId(string name)
        {
            switch (name)
            {
                case "EXPANSION_01":
                    return "expansion_i";
                case "EXPANSION_02":
                    return "expansion_ii";
                case "EXPANSION_03":                
                    return "expansion_iii";                    
                case "BUILD_02":
                    return "achievement_coffe_shop";
                case "BUILD_03":
                    return "achievement_ice_cream_shop";
                case "BUILD_04":
                    return "achievement_italian_restaurant";
                case "BUILD_05":
                    return "achievement_burger_time";
                // Unlisted or null names give an empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
