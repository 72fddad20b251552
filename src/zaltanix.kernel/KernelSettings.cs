using System;
using System.Collections.Generic;

namespace zaltanix.kernel
{
    [Serializable]
    public class KernelSettings
    {
        /// <summary>
        /// Debug: when above 0, the player is taken to have been away this many hours.
        /// </summary>
        public int forceTimeElapsed;

        public List<SceneModel> scenes = new List<SceneModel>();

        public SceneModel GetSceneById(int id)
        {
            return scenes.Find(scene => scene.id == id);
        }
    }
}
