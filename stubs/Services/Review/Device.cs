// Stand-in for the native store review request (UnityEngine.iOS.Device.RequestStoreReview, the
// App Store's in-app review sheet): it counts the requests and reports the sheet as shown.
using System;

namespace UnityEngine.iOS
{
    public static class Device
    {
        public static int ReviewRequests { get; private set; }

        /// <summary>Asks the store to show its review sheet; true when it was shown.</summary>
        public static bool RequestStoreReview()
        {
            ReviewRequests++;
            Console.WriteLine("[Review] store review sheet shown");
            return true;
        }
    }
}
