using UnityEngine;
using Zaltanix.Frameworks.Achievements.Systems;
using Zenject;

namespace Zaltanix.Frameworks.Achievements.Installer
{
    /// <summary>
    /// Binds the achievement system and the container of the platform the game runs on: iOS uses
    /// the iOS container, every other platform the Android one.
    /// </summary>
    public abstract class DiAchievementSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IAchievementSystem>().To<AchievementSystem>().AsSingle();

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                InstalliOSContainer();
            }
            else
            {
                InstallAndroidContainer();
            }
        }

        protected abstract void InstallAndroidContainer();

        protected abstract void InstalliOSContainer();
    }
}
