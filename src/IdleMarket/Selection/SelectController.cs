/*
 * Tags a scene object with the kind of selectable area it stands for, one of six enum values.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Selection
{
    public class SelectController : MonoBehaviour
    {
        public eType type;

        public enum eType
        {
            ZONE,
            CHECKOUT,
            PARKING,
            OFFICE,
            NONE,
            INVALID
        }
    }
}
