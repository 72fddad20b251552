namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest: reach <see cref="amount"/> in the statistic <see cref="statistic"/>.
    /// </summary>
    public class QuestStaticModel
    {
        public string id;
        public string statistic;
        public double amount;
    }
}
