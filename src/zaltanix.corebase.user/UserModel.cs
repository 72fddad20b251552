using System;
using System.Collections.Generic;
using zaltanix.resources;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The player's account, bound with the id "localplayer".
    /// </summary>
    [Serializable]
    public class UserModel
    {
        public string Id;
        public string nick;
        public Dictionary<string, ResourceModel> resources = new Dictionary<string, ResourceModel> { ["gems"] = new ResourceModel() };

        /// <summary>
        /// Server time (seconds) of the last save kept on the server; 0 or less when there is none.
        /// </summary>
        public int data_save_time;

        /// <summary>
        /// Server time (seconds) of the last rewarded video.
        /// </summary>
        public int video_reward_time;

        public bool isTutorialRunning;
    }
}
