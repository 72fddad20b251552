using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Base.Model.Quests;

namespace zaltanix.corebase
{
    /// <summary>
    /// The player's own data that is not the game world: the base of the game's dynamic model.
    /// </summary>
    public class GameDynamicModel
    {
        [JsonIgnore]
        protected JsonSystem _jsonSystem = new JsonSystem();

        /// <summary>
        /// Quest states keyed by quest id.
        /// </summary>
        [JsonProperty("quests")]
        protected Dictionary<string, QuestDynamicModel> _quests = new Dictionary<string, QuestDynamicModel>();
    }
}
