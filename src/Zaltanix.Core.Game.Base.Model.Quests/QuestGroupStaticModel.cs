namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A static data table of the shared framework that this game does not fill.
    /// </summary>
    public class QuestGroupStaticModel
    {
    }
}
