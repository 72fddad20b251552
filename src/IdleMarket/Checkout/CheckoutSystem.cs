using System.Collections.Generic;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.People;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Checkout
{
    /// <summary>
    /// Hands the people of the market's checkout queue, first come first served, to the checkout lanes
    /// that have room (the shortest lane first).
    /// </summary>
    public class CheckoutSystem : MonoBehaviour
    {
        [Inject] private MarketSystem _marketSystem;

        private readonly List<CheckoutController> _checkouts = new List<CheckoutController>();

        public void AddCheckout(GeneratorControllerBase checkout)
        {
            // A pooled controller comes back after an evolution; it is kept once.
            var controller = (CheckoutController)checkout;
            if (!_checkouts.Contains(controller))
            {
                _checkouts.Add(controller);
            }
        }

        public void PlacePeopleOnCheckouts()
        {
            int peopleId;
            while ((peopleId = _marketSystem.GetNextCheckoutInQueue()) != -1)
            {
                CheckoutController lane = FindLaneWithRoom();
                if (lane == null)
                {
                    return;
                }

                _marketSystem.RemoveFirstCheckoutQueue();
                PeopleController people = _marketSystem.PeopleSystem.GetControllerFor(peopleId);
                if (people != null)
                {
                    lane.Place(people);
                }
            }
        }

        /// <summary>Customers per minute over the built checkouts.</summary>
        public double GetCheckoutsClientPerMin()
        {
            double total = 0;
            foreach (CheckoutController checkout in _checkouts)
            {
                if (checkout.gameObject.activeSelf && checkout.Model.IsBuilt)
                {
                    total += checkout.GetCurrentProduction();
                }
            }
            return total;
        }

        private CheckoutController FindLaneWithRoom()
        {
            CheckoutController best = null;
            foreach (CheckoutController checkout in _checkouts)
            {
                // A controller back in the pool is inactive and no longer part of the market.
                if (checkout.gameObject.activeSelf && checkout.CanPlaceNew()
                    && (best == null || checkout.Model.queueCheckout.Count < best.Model.queueCheckout.Count))
                {
                    best = checkout;
                }
            }
            return best;
        }
    }
}
