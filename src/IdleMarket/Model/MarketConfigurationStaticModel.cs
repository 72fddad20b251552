using Newtonsoft.Json;

namespace Zaltanix.IdleMarket.Model
{
    /// <summary>
    /// The game's settings ("configuration" in the static data). The game reads most of them as
    /// static values, which are set when the static data is read. Times are in seconds.
    /// </summary>
    public class MarketConfigurationStaticModel
    {
        public static int videoWaitTime;
        public static int videoPowerUpDuration;
        public static int maxVideoPowerUpDuration;
        public static float maxTimeInWaitingZone;
        /// <summary>
        /// Shop income multiplier while the video power-up runs.
        /// </summary>
        public static double videoPowerUpMultiplier;

        public float clientSpeed;

        [JsonProperty("videoWaitTime")] private int VideoWaitTime { get => videoWaitTime; set => videoWaitTime = value; }
        [JsonProperty("videoPowerUpDuration")] private int VideoPowerUpDuration { get => videoPowerUpDuration; set => videoPowerUpDuration = value; }
        [JsonProperty("maxVideoPowerUpDuration")] private int MaxVideoPowerUpDuration { get => maxVideoPowerUpDuration; set => maxVideoPowerUpDuration = value; }
        [JsonProperty("maxTimeInWaitingZone")] private float MaxTimeInWaitingZone { get => maxTimeInWaitingZone; set => maxTimeInWaitingZone = value; }
        [JsonProperty("videoPowerUpMultiplier")] private double VideoPowerUpMultiplier { get => videoPowerUpMultiplier; set => videoPowerUpMultiplier = value; }
    }
}
