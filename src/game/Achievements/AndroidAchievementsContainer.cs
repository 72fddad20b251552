/*
 * Maps the game's own achievement names to the identifiers the Android platform expects, serving
 * as the IAchievementsContainer lookup that the installer binds when running on Android.
 */
using Zaltanix.Frameworks.Achievements.Model;

namespace zaltanix.game.Achievements
{

    public class AndroidAchievementsContainer : IAchievementsContainer
    {
        public string GetAchivementNativeId(string name)
        {
            switch (name)
            {
                case "EXPANSION_01":
                    return "<ANDROID_ACHIEVEMENT_ID_EXPANSION_01>";
                case "EXPANSION_02":
                    return "<ANDROID_ACHIEVEMENT_ID_EXPANSION_02>";
                case "EXPANSION_03":
                    return "<ANDROID_ACHIEVEMENT_ID_EXPANSION_03>";
                case "BUILD_02":
                    return "<ANDROID_ACHIEVEMENT_ID_BUILD_02>";
                case "BUILD_03":
                    return "<ANDROID_ACHIEVEMENT_ID_BUILD_03>";
                case "BUILD_04":
                    return "<ANDROID_ACHIEVEMENT_ID_BUILD_04>";
                case "BUILD_05":
                    return "<ANDROID_ACHIEVEMENT_ID_BUILD_05>";
                // Any name not listed, null included, lands here and yields an empty string
                // instead of throwing, so callers must treat an empty result as no achievement.
                default:
                    return string.Empty;
            }
        }
    }
}
