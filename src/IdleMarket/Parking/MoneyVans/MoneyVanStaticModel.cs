/*
 * Deserialization target for money van settings read from JSON by Newtonsoft.Json, with each field
 * bound to a snake_case key named in its attribute.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking.MoneyVans
{
    public class MoneyVanStaticModel
    {
        [JsonProperty("cash_probability")]
        public float cashProbability;

        [JsonProperty("probabilities")]
        public float[] probabilities;

        [JsonProperty("min_amount")]
        public float[] minAmount;

        [JsonProperty("max_amount")]
        public float[] maxAmount;

        /// <summary>
        /// The JSON keys say wait time while the fields say spawn delay; a field can be renamed
        /// without affecting loading as long as the attribute string stays the same.
        /// </summary>
        [JsonProperty("min_wait_time")]
        public float[] minSpawnDelay;

        [JsonProperty("max_wait_time")]
        public float[] maxSpawnDelay;

        [JsonProperty("start_time")]
        public float initialSpawnDelay;
    }
}
