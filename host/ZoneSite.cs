using UnityEngine;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Selection;

namespace IdleMarket.Host
{
    /// <summary>
    /// A zone's site, under its controller: what a tap selects while the zone is not built (SelectSystem opens
    /// the zone's menu), named by the zone's id for the tutorial's LockInputToElement. The pool's controller serves
    /// any zone, so once it has its zone the site takes the id, and the place and box of the select of the zone's
    /// first visual as MarketView places it.
    /// </summary>
    public class ZoneSite : MonoBehaviour
    {
        private void LateUpdate()
        {
            GeneratorModel zone = GetComponentInParent<GeneratorControllerBase>().Model;
            if (zone == null || name == zone.id)
            {
                return;
            }
            name = zone.id;
            var select = Resources.Load<Transform>("Restaurant/" + zone.currentLevelPrefab).GetComponentInChildren<SelectController>().GetComponent<BoxCollider>();
            var box = GetComponent<BoxCollider>();
            transform.position = FindObjectOfType<MarketView>().GetTransformFor(zone.id).TransformPoint(select.transform.localPosition);
            box.center = select.center;
            box.size = select.size;
        }
    }
}
