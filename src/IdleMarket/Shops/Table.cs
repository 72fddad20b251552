/*
 * A scene component for a table with an entry point, chairs and an optional food object, which
 * ShowFood and HideFood toggle.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Shops
{
    public class Table : MonoBehaviour
    {
        /// <summary>
        /// Sentinel value meaning no table.
        /// </summary>
        public const int NO_TABLE_INDEX = -1;

        [Header("References")] public Transform entryPoint;
        public Transform[] chairs;
        public GameObject food;

        [Header("Parameters")] [Sirenix.OdinInspector.ReadOnly]
        public int index;

        public void ShowFood()
        {
            // Both food methods do nothing when no food object is assigned.
            if (food != null)
            {
                food.SetActive(true);
            }
        }

        public void HideFood()
        {
            if (food != null)
            {
                food.SetActive(false);
            }
        }
    }
}
