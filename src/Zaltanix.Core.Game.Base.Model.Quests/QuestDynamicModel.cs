namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// The player's state of one quest.
    /// </summary>
    public class QuestDynamicModel
    {
        public bool completed;
    }
}
