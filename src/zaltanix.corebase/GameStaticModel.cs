using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace zaltanix.corebase
{
    /// <summary>
    /// Static game data read from the JSON file shipped in Data/. A derived game model adds its own
    /// JSON fields; they are filled by the same read, because field initializers of the derived class
    /// run before this constructor.
    /// </summary>
    public class GameStaticModel<TInApp, TInGame, TResource, TCharacter, TLeveling, TItem, TBuilding, TInventory, TConfig, TGacha, TBundle, TArena, TQuest, TQuestGroup> : IGameStaticModel
        where TInApp : InAppStaticModel
    {
        public const string DataFile = "static_data.json";

        [JsonProperty("inApps")]
        protected Dictionary<string, TInApp> _inApps = new Dictionary<string, TInApp>();

        [JsonProperty("configuration")]
        protected TConfig _configuration;

        /// <summary>
        /// The quests in the order the player meets them.
        /// </summary>
        [JsonProperty("quests")]
        protected List<TQuest> _quests = new List<TQuest>();

        public GameStaticModel()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Data", DataFile);
            JsonConvert.PopulateObject(File.ReadAllText(path), this);
        }

        public TInApp GetInApp(string sku)
        {
            _inApps.TryGetValue(sku, out TInApp inApp);
            return inApp;
        }

        InAppStaticModel IGameStaticModel.GetInApp(string sku)
        {
            return GetInApp(sku);
        }

        public TConfig GetConfiguration()
        {
            return _configuration;
        }

        object IGameStaticModel.GetConfiguration()
        {
            return _configuration;
        }

        public List<TQuest> GetQuests()
        {
            return _quests;
        }
    }
}
