using UnityEngine;

namespace Zaltanix.IdleMarket.Ticket
{
    /// <summary>
    /// The checkout area prefab (Restaurant/ticket/ticket_lvl_N): the places of the checkouts in order
    /// and the zone where people wait for a free checkout.
    /// </summary>
    public class TicketVisualModel : MonoBehaviour
    {
        public BoxCollider checkoutWaitZone;
        [SerializeField] private Transform[] _checkoutPoints = new Transform[0];

        /// <returns>The place of checkout <paramref name="index"/>, or null when this layout has none.</returns>
        public Transform GetCheckoutPoint(int index)
        {
            return index < _checkoutPoints.Length ? _checkoutPoints[index] : null;
        }
    }
}
