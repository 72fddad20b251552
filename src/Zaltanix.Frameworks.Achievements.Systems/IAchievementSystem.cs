namespace Zaltanix.Frameworks.Achievements.Systems
{
    public interface IAchievementSystem
    {
        /// <summary>Unlocks the named achievement on the platform.</summary>
        void Unlock(string name);
    }
}
