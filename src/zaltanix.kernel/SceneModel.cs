using System;

namespace zaltanix.kernel
{
    /// <summary>
    /// A scene that the kernel can enter: the Unity scene to load and the name of the GameObject in
    /// it (the scene controller) whose Task components make up the scene's start-up chain.
    /// </summary>
    [Serializable]
    public class SceneModel
    {
        public int id;
        public string sceneName;
        public string sceneControllerName;
    }
}
