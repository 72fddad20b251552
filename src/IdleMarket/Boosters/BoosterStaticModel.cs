namespace Zaltanix.IdleMarket.Boosters
{
    /// <summary>
    /// One booster ("boosters" in the static data, keyed BUS, SHOPS, CHECKOUTS). Times in seconds.
    /// </summary>
    public class BoosterStaticModel
    {
        public float min_delay;
        public float max_delay;
        /// <summary>
        /// How long an offer stays on screen.
        /// </summary>
        public float show_time;
        /// <summary>
        /// Reward bounds: clients for the bus, seconds of boost for shops and checkouts.
        /// </summary>
        public int min_value;
        public int max_value;
    }
}
