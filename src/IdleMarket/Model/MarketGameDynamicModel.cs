/*
 * Adds saved premium research states, keyed by research id, to the player's dynamic model, with
 * lookups for a research state and for the quest map.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.PremiumResearch;
using JetBrains.Annotations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Zaltanix.IdleMarket.Model
{
	public class MarketGameDynamicModel : GameDynamicModel
	{
		protected Dictionary<string, PremiumResearchDynamicModel> _premiumResearches = new Dictionary<string, PremiumResearchDynamicModel>();
		
		/// <summary>
		/// When this is deserialized, the setter hands the incoming map to the JSON system's
		/// PopulateDictionary together with the existing dictionary instead of swapping the field,
		/// and null values are skipped.
		/// </summary>
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace, NullValueHandling = NullValueHandling.Ignore)]
		public Dictionary<string, PremiumResearchDynamicModel> premiumResearches
		{
			get
			{
				return _premiumResearches;
			}
			set
			{
				_jsonSystem.PopulateDictionary(_premiumResearches, value);
			}
		}

		public PremiumResearchDynamicModel GetPremiumResearch(string id)
		{
			// An unknown id leaves researchModel at its default, so null is returned.
			_premiumResearches.TryGetValue(id, out PremiumResearchDynamicModel researchModel);
			return researchModel;
		}
		
		public Dictionary<string, QuestDynamicModel> GetQuests()        {
			return _quests;
		}
	}
}
