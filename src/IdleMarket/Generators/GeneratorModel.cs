using System;
using System.Collections.Generic;
using zaltanix.coreserver.controllers;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.PremiumResearch;
using Zenject;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// The live state of one generator (parking, shop or checkout) with the values derived from
    /// its static data.
    /// </summary>
    public class GeneratorModel
    {
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private PremiumResearchRuntimeModel _premiumResearch;

        private readonly GeneratorStaticModel _staticModel;
        private readonly MarketModel _market;
        private EmployeeModel[] _employees = new EmployeeModel[0];

        public string id;
        public string templateId;
        public int level;
        public int employeesBought;
        public int employeesGifted = 1;
        public int researchLevel;
        public int maxPeopleInQueue = 4;
        public double speedMultiplier = 1d;
        public double costMultiplier = 1d;
        public double productionMultiplier = 1d;

        /// <summary>
        /// This checkout's lane, head first.
        /// </summary>
        public List<PeopleController> queueCheckout = new List<PeopleController>();
        /// <summary>
        /// Table index to the id of the customer at that table.
        /// </summary>
        public Dictionary<int, int> occupiedTables = new Dictionary<int, int>();

        /// <summary>
        /// True while a booster runs on this zone.
        /// </summary>
        public bool IsBoosted { get; set; }

        public GeneratorModel(GeneratorStaticModel staticModel, MarketModel market)
        {
            _staticModel = staticModel;
            _market = market;
        }

        public bool isShop => _staticModel.type == "shop";
        public bool isCheckout => _staticModel.type == "checkout";
        public string controller => _staticModel.controller;
        public int order => _staticModel.order;
        public int bitId => 1 << _staticModel.order;

        public bool IsBuilt => level > 0;
        public double BuildCost => GetLevelUpPriceForLevel(0);
        public bool CanLevelUp => level < _staticModel.max_level;
        public int TotalEmployees => employeesBought + employeesGifted;
        public int MaxQueue => maxPeopleInQueue;
        public int MaxResearchLevel => _staticModel.max_research_level;

        public double NextLevelResearchCost =>
            _staticModel.research_price * Math.Pow(_staticModel.research_price_factor, researchLevel) * costMultiplier;

        /// <summary>
        /// One entry per employee (index i holds employee i); entries are kept when employees are added.
        /// </summary>
        public EmployeeModel[] shopEmployees
        {
            get
            {
                if (_employees.Length < TotalEmployees)
                {
                    var employees = new EmployeeModel[TotalEmployees];
                    for (int i = 0; i < employees.Length; i++)
                    {
                        employees[i] = i < _employees.Length ? _employees[i] : new EmployeeModel(i);
                    }
                    _employees = employees;
                }
                return _employees;
            }
        }

        /// <summary>
        /// Seconds one employee takes for one customer, after research and premium speed.
        /// </summary>
        public float TimeToProduce =>
            (float)(_staticModel.time_to_produce
                    / (speedMultiplier * (1d + researchLevel * _staticModel.research_bonus) * _premiumResearch.GetSpeedMultiplier(id)));

        /// <summary>
        /// A shop's money a second with every employee busy; a checkout's or the parking's production,
        /// which is counted a minute, a second.
        /// </summary>
        public double ProductionPerSecond =>
            isShop ? GetCurrentProduction() * TotalEmployees / TimeToProduce : GetCurrentProduction() / 60;

        public double GetLevelUpPriceForLevel(int fromLevel)
        {
            return _staticModel.price * Math.Pow(_staticModel.price_factor, fromLevel) * costMultiplier;
        }

        public double GetLevelUpPrice()
        {
            return GetLevelUpPriceForLevel(level);
        }

        public double GetCostNextEmployee()
        {
            return _staticModel.employee_price * Math.Pow(_staticModel.employee_price_factor, employeesBought) * costMultiplier;
        }

        public int ProductsCount => _staticModel.products.Count;
        public int ProductIndex => FindIndexForLevel(level);
        public string currentLevelPrefab => _staticModel.products[ProductIndex].prefab;

        /// <summary>
        /// The product sold at the given level: the last one whose level is reached.
        /// </summary>
        public int FindIndexForLevel(int forLevel)
        {
            int index = 0;
            for (int i = 0; i < _staticModel.products.Count; i++)
            {
                if (_staticModel.products[i].level <= forLevel)
                {
                    index = i;
                }
            }
            return index;
        }

        public int GetLevelRequiredForProduct(int productIndex)
        {
            return _staticModel.products[productIndex].level;
        }

        public double GetMultiplierForProduct(int productIndex)
        {
            return _staticModel.products[productIndex].multiplier;
        }

        public string GetIconNameForProduct(int productIndex)
        {
            return _staticModel.products[productIndex].icon;
        }

        /// <summary>
        /// From 0 at the current product's level to 1 at the next one's; 1 at the last product.
        /// </summary>
        public float ProgressToNextProduct
        {
            get
            {
                int index = ProductIndex;
                if (index >= ProductsCount - 1)
                {
                    return 1f;
                }
                int from = GetLevelRequiredForProduct(index);
                int to = GetLevelRequiredForProduct(index + 1);
                return Math.Clamp((float)(level - from) / (to - from), 0f, 1f);
            }
        }

        public int FindTableIndexForCostumer(int peopleId)
        {
            foreach (var pair in occupiedTables)
            {
                if (pair.Value == peopleId)
                {
                    return pair.Key;
                }
            }
            return Shops.Table.NO_TABLE_INDEX;
        }

        /// <summary>
        /// True while the video power-up runs.
        /// </summary>
        public bool IsVideoActive => _market.finishVideoPowerUpTimestamp > _serverTimeController.GetServerTimestamp();

        /// <summary>
        /// Shop: the money one customer pays. Checkout: customers per minute. Parking: cars per minute.
        /// </summary>
        public double GetCurrentProduction()
        {
            return GetProduction(IsVideoActive);
        }

        public double GetCurrentProductionWithVideo()
        {
            return GetProduction(true);
        }

        public double GetCurrentProductionWithNoVideo()
        {
            return GetProduction(false);
        }

        private double GetProduction(bool videoActive)
        {
            double production = _staticModel.production * level * productionMultiplier;
            if (isShop)
            {
                production *= GetMultiplierForProduct(ProductIndex) * _market.evolutionMultiplier;
                if (videoActive)
                {
                    production *= MarketConfigurationStaticModel.videoPowerUpMultiplier;
                }
            }
            return production;
        }

        public class Factory : Factory<GeneratorStaticModel, MarketModel, GeneratorModel>
        {
        }
    }
}
