using Zaltanix.IdleMarket.Utils;
using UnityEngine;

namespace Zaltanix.IdleMarket.Market
{
    /// <summary>
    /// The parts of a market area prefab (Restaurant/area/area_lvl_N) that the game uses.
    /// </summary>
    public class MarketVisualModel : MonoBehaviour
    {
        public Transform generalManager;
        public Transform exit;
        public BoxCollider waitZone;
        public Transform[] pointsVIPGems = new Transform[0];
        public Transform[] pointsVIPShops = new Transform[0];
        public WorldNotificationAlert managerNotification;

        public void Init()
        {
            if (managerNotification != null)
            {
                managerNotification.Initialize();
            }
        }
    }
}
