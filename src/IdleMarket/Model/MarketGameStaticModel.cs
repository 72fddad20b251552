/*
 * Holds the market's read-only configuration as loaded from JSON: generators, money vans,
 * evolution levels, premium researches, sales and boosters. Lookups by id log and return null on a
 * miss, except evolutions, which are read by index.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Parking.MoneyVans;
using zaltanix.corebase;
using Zaltanix.IdleMarket.Boosters;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.UI.Sales;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.IdleMarket.Model
{
	/// <summary>
	/// The generic arguments fix the concrete model type of each shared configuration section in
	/// the base model.
	/// </summary>
	public class MarketGameStaticModel : GameStaticModel<InAppStaticModel, InGameStaticModel, zaltanix.resources.ResourceStaticModel, zaltanix.core.model.character.CharacterStaticModel, zaltanix.corebase.LevelingStaticModel, ItemStaticModel, zaltanix.buildings.BuildingStaticModel, zaltanix.corebase.InventoryStaticModel, MarketConfigurationStaticModel, zaltanix.corebase.GachaSpinStaticModel, BundleModel, Zaltanix.Core.Game.Arenas.ArenaStaticModel, Zaltanix.Core.Game.Base.Model.Quests.QuestStaticModel, Zaltanix.Core.Game.Base.Model.Quests.QuestGroupStaticModel>
	{
		/// <summary>
		/// These private maps are filled only through their JsonProperty names, for example the
		/// money van map is read from the "bonusCars" key.
		/// </summary>
		[JsonProperty("generators")]
		private Dictionary<string, GeneratorStaticModel> _generatorStaticModels = new Dictionary<string, GeneratorStaticModel>();
		
		[JsonProperty("bonusCars")]
		private Dictionary<string, MoneyVanStaticModel> _moneyVans = new Dictionary<string, MoneyVanStaticModel>();
		
		/// <summary>
		/// Position in the list is the evolution number, so JSON order matters.
		/// </summary>
		[JsonProperty("evolutions")]
		private List<MarketEvolutionModel> _evolutions = new List<MarketEvolutionModel>();

		[JsonProperty("premiumResearches")]
		private Dictionary<string, PremiumResearchStaticModel> _premiumResearches = new Dictionary<string, PremiumResearchStaticModel>();

		/**
		 * This Dictionary contains all sales trees, that the player might purchase.
		 **/
		public Dictionary<string, SaleInfoStaticModel> salesInfo = new Dictionary<string, SaleInfoStaticModel>();
		
		/**
		 * This Dictionary contains all sales, that the player might purchase.
		 **/
		public Dictionary<string, SaleStaticModel> sales = new Dictionary<string, SaleStaticModel>();
		
		/**
		 * This Dictionary handles all conditions for sales.
		 **/
		public Dictionary<string, SaleTierStaticModel> saleTiers = new Dictionary<string, SaleTierStaticModel>();
		
		/**
		 * This Dictionary contains all boosters, that the player might purchase.
		 **/
		[JsonProperty("boosters")]
		public Dictionary<string, BoosterStaticModel> boosters = new Dictionary<string, BoosterStaticModel>();

		/// <summary>
		/// Returns null for an unknown id rather than throwing.
		/// </summary>
		public GeneratorStaticModel GetGeneratorStaticModel(string id)
		{
			if (_generatorStaticModels.ContainsKey(id))
			{
				return _generatorStaticModels[id];
			}
			return null;
		}

		public Dictionary<string, GeneratorStaticModel> GetCenerators()
		{
			return _generatorStaticModels;
		}

		/// <summary>
		/// A missing id logs an error and then returns null, so callers still have to handle null.
		/// </summary>
		public MoneyVanStaticModel GetMoneyVan(string id)
		{
			if (!_moneyVans.TryGetValue(id, out MoneyVanStaticModel model))
			{
				Debug.LogError($"No money van static model with id {id}");
			}

			return model;
		}
		
		/// <summary>
		/// Valid arguments to GetMarketEvolutionFor run from 0 to this count minus one.
		/// </summary>
		public int EvolutionCounts => _evolutions.Count;

		/// <summary>
		/// Out-of-range levels fall back to the first evolution; with three entries, a request for
		/// 3 logs an error and returns entry 0.
		/// </summary>
		public MarketEvolutionModel GetMarketEvolutionFor(int evolution)
		{
			if (_evolutions.Count > evolution)
            {
                return _evolutions[evolution];
            }
            else
            {
	            Debug.LogError($"No evolution found {evolution} using evolution 0 ");
                return _evolutions[0];
            }
		}

		public int GetResearchesCount()
		{
			return _premiumResearches.Count;
		}
		
		/// <summary>
		/// Returns a new list of the keys, so callers may change it without touching the research
		/// map.
		/// </summary>
		public List<string> GetResearchesTemplateIds()
		{
			List<string> templateIds = new List<string>();
			templateIds.AddRange(_premiumResearches.Keys);
			
			return templateIds;
		}

		/// <summary>
		/// A missing research is only logged at info level, unlike vans and boosters, and the
		/// method returns null.
		/// </summary>
		public PremiumResearchStaticModel GetResearch(string id)
		{
			if (!_premiumResearches.TryGetValue(id, out PremiumResearchStaticModel model))
			{
				Debug.Log("Research static model not found for id " + id);
				return null;
			}
			
			return model;
		}

		/**
		 * This property returns all Sale-Info TemplateIds, that the player can purchase.
		 **/
		[JsonIgnore]
		public IEnumerable<string> SalesInfo => salesInfo.Keys;
		
		/// <summary>
		/// This lookup and the sale and tier lookups below return null silently for an unknown
		/// template id.
		/// </summary>
		public SaleInfoStaticModel GetSaleInfo(string templateId)
		{
			salesInfo.TryGetValue(templateId, out SaleInfoStaticModel saleInfo);
			return saleInfo;
		}

		/**
		 * This property returns all Sale TemplateIds, that the player can purchase.
		 **/
		[JsonIgnore]
		public IEnumerable<string> Sales => sales.Keys;
		
		public SaleStaticModel GetSale(string templateId)
		{
			sales.TryGetValue(templateId, out SaleStaticModel sale);
			return sale;
		}
		
		/**
		 * This property returns all Sale-Tiers TemplateIds, for the player purchasable sales.
		 **/
		[JsonIgnore]
		public IEnumerable<string> SaleTiers => saleTiers.Keys;
		
		public SaleTierStaticModel GetSaleTier(string templateId)
		{
			saleTiers.TryGetValue(templateId, out SaleTierStaticModel saleTier);
			return saleTier;
		}

		/// <summary>
		/// The error is logged, but the null booster is still returned.
		/// </summary>
		public BoosterStaticModel GetBooster(string id)
		{
			if (!boosters.TryGetValue(id, out BoosterStaticModel booster))
			{
				Debug.LogError($"No booster with id {id} was found in the static mdoel");
			}
			
			return booster;
		}
	}
}
