/*
 * Holds a money van's identifier and float multiplier, both set once by the constructor and
 * read-only to other classes.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking.MoneyVans {
    public class MoneyVanModel {
        public int Id { get; private set; }

        public float Multiplier { get; private set; }

        protected MoneyVanStaticModel Template { get; private set; }

        public MoneyVanModel(int id, float multiplier) {
            Id = id;
            Multiplier = multiplier;
        }
    }
}
