/*
 * Marks quests completed in the order of the static data, starting at MarketModel.currentQuest.
 * Init stores the market system and the player's dynamic model, then runs a first check.
 * UpdateQuestProgress must only run after Init. One call can complete several quests in a row when
 * their statistics are already met.
 */
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zenject;

namespace Zaltanix.IdleMarket.Quests
{
    /// <summary>
    /// Follows the quests of the static data in order. The current one (MarketModel.currentQuest)
    /// is completed when its statistic reaches the amount; the next one then becomes current.
    /// </summary>
    public class QuestController
    {
        [Inject] private MarketGameStaticModel _staticModel;

        private MarketSystem _marketSystem;
        private MarketGameDynamicModel _dynamicModel;

        public void Init(MarketSystem marketSystem, MarketGameDynamicModel dynamicModel)
        {
            _marketSystem = marketSystem;
            _dynamicModel = dynamicModel;
            UpdateQuestProgress();
        }

        public void UpdateQuestProgress()
        {
            MarketModel model = _marketSystem.GetModel();
            var quests = _staticModel.GetQuests();
            // Gives -1 when currentQuest is null or not in the list, so the loop does not run.
            int index = quests.FindIndex(q => q.id == model.currentQuest);
            // A statistic never recorded counts as 0.
            while (index >= 0 && _marketSystem.GetStatistic(quests[index].statistic, 0) >= quests[index].amount)
            {
                _dynamicModel.GetQuests()[quests[index].id] = new QuestDynamicModel { completed = true };
                Debug.Log("Quest completed: " + quests[index].id);
                index++;
                // Past the last quest, currentQuest becomes null and index is set to -1 to end the
                // loop. With 3 quests, completing the third gives index 3 and then null.
                model.currentQuest = index < quests.Count ? quests[index].id : null;
                if (index >= quests.Count)
                {
                    index = -1;
                }
            }
        }
    }
}
