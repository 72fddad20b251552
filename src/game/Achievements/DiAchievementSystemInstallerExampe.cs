/*
 * Chooses which achievement lookup the dependency container serves: each platform hook binds
 * IAchievementsContainer to that platform's class as one shared instance.
 */
using Zaltanix.Frameworks.Achievements.Installer;
using Zaltanix.Frameworks.Achievements.Model;

namespace zaltanix.game.Achievements
{
    public class DiAchievementSystemInstallerExampe : DiAchievementSystemInstaller
    {
        protected override void InstallAndroidContainer()
        {
            Container.Bind<IAchievementsContainer>().To<AndroidAchievementsContainer>().AsSingle();
        }

        protected override void InstalliOSContainer()
        {
            Container.Bind<IAchievementsContainer>().To<iOSAchievementsContainer>().AsSingle();
        }
    }
}
