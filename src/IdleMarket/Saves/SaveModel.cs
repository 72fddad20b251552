using System.Collections.Generic;
using Zaltanix.IdleMarket.Model;

namespace Zaltanix.IdleMarket.Saves
{
    /// <summary>
    /// The saved market, stored as JSON locally and on the game server.
    /// </summary>
    public class SaveModel
    {
        public double money;
        public double moneyPending;
        public int evolution;
        public int shopsBuilded;
        public int customersServed;
        public Dictionary<string, double> statistics = new Dictionary<string, double>();
        public string currentQuest;
        /// <summary>
        /// Server time of the save; negative for a market never saved from play.
        /// </summary>
        public int timestamp = -1;
        public float elapsedTime;
        public int finishVideoPowerUpTimestamp;
        public int videosWatchedForAdCampaign;
        public int videoPowerUpTimeIncrease;
        public int maxVideoPowerUpTimeIncrease;
        public List<GeneratorSaveModel> generators = new List<GeneratorSaveModel>();

        /// <summary>
        /// A fresh market at evolution 0 with every generator of the static data at its initial level.
        /// </summary>
        public static SaveModel CreateInitialModel(MarketGameStaticModel staticModel)
        {
            var model = new SaveModel();
            foreach (var pair in staticModel.GetCenerators())
            {
                model.generators.Add(new GeneratorSaveModel
                {
                    id = pair.Key,
                    templateId = pair.Key,
                    level = pair.Value.initial_level
                });
                if (pair.Value.type == "shop" && pair.Value.initial_level > 0)
                {
                    model.shopsBuilded++;
                }
            }

            var quests = staticModel.GetQuests();
            if (quests.Count > 0)
            {
                model.currentQuest = quests[0].id;
            }
            return model;
        }
    }
}
