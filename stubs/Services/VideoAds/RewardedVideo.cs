// Stand-in for the rewarded video ads SDK: it plays nothing and reports every video as watched to
// the end.
using System;

namespace Services.VideoAds
{
    public static class RewardedVideo
    {
        public static int VideosShown { get; private set; }

        public static void Show(string placement, Action<bool> onFinished)
        {
            VideosShown++;
            Console.WriteLine($"[VideoAds] video for {placement} watched to the end");
            onFinished(true);
        }
    }
}
