using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>Loads assets by name from Resources; a missing one gives null and a warning.</summary>
    public class ResourcesAssetProvider : IAssetProvider
    {
        public T ProvideResourceByName<T>(string name) where T : Object
        {
            T asset = Resources.Load<T>(name);
            if (asset == null)
            {
                Debug.LogWarning($"#Assets# No {typeof(T).Name} named {name}.");
            }

            return asset;
        }
    }
}
