using System.Collections.Generic;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.Market
{
    /// <summary>
    /// The live state of the market. SaveSystem builds it from a SaveModel and snapshots it back.
    /// </summary>
    public class MarketModel
    {
        public const string PARKING = "PARKING";

        /// <summary>
        /// Generators by zone id ("PARKING", shop ids, "CHECKOUT1"...).
        /// </summary>
        public Dictionary<string, GeneratorModel> zones = new Dictionary<string, GeneratorModel>();
        public Dictionary<string, GeneratorControllerBase> generatorControllers = new Dictionary<string, GeneratorControllerBase>();
        public Dictionary<int, PeopleModel> people = new Dictionary<int, PeopleModel>();
        /// <summary>
        /// Ids of the people in the waiting zone, in arrival order.
        /// </summary>
        public List<int> queueNextZone = new List<int>();
        /// <summary>
        /// Ids of the people waiting for any checkout lane.
        /// </summary>
        public List<int> queueCheckout = new List<int>();
        /// <summary>
        /// Set by the parking controller when it is initialised.
        /// </summary>
        public ParkingController parkingController;

        public double money;
        /// <summary>
        /// Offline earnings not yet credited.
        /// </summary>
        public double moneyPending;
        public int evolution;
        public double evolutionMultiplier = 1d;
        public bool readyToEvolve;
        public int shopsBuilded;
        public Dictionary<string, double> statistics = new Dictionary<string, double>();
        public int customersServed;
        public string currentQuest;
        /// <summary>
        /// Server time of the last save; negative for a new market.
        /// </summary>
        public int timestamp = -1;
        /// <summary>
        /// Seconds played in this market.
        /// </summary>
        public float elapsedTime;
        public int finishVideoPowerUpTimestamp;
        public int videosWatchedForAdCampaign;
        public int videoPowerUpTimeIncrease;
        public int maxVideoPowerUpTimeIncrease;
        /// <summary>
        /// People who left their car and have not yet entered the market.
        /// </summary>
        public int InParkingCounter;

        public GeneratorModel parkingModel
        {
            get
            {
                zones.TryGetValue(PARKING, out GeneratorModel parking);
                return parking;
            }
        }

        /// <summary>
        /// Money per second of all built shops, with every employee busy.
        /// </summary>
        public double TotalProductionPerSecond
        {
            get
            {
                double total = 0;
                foreach (var zone in zones.Values)
                {
                    if (zone.isShop && zone.IsBuilt)
                    {
                        total += zone.ProductionPerSecond;
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// The selling point just before the given one in unlock order, built or not; null for the
        /// first one.
        /// </summary>
        public GeneratorModel FindPreviousBuiltSellingPoint(GeneratorModel sellingPoint)
        {
            GeneratorModel previous = null;
            foreach (var zone in zones.Values)
            {
                if (zone.isShop && zone.order < sellingPoint.order && (previous == null || zone.order > previous.order))
                {
                    previous = zone;
                }
            }
            return previous;
        }

        public int GetTotalCheckoutBuilds()
        {
            int count = 0;
            foreach (var zone in zones.Values)
            {
                if (zone.isCheckout && zone.IsBuilt)
                {
                    count++;
                }
            }
            return count;
        }
    }
}

// PeopleModel.cs imports this namespace; nothing in it is used.
namespace Zaltanix.IdleMarket.Market.Model
{
}
