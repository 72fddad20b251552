namespace Zaltanix.Core.Game.AssetsProviders
{
    public interface IAssetProvider
    {
        /// <summary>The asset of that name, or null when there is none.</summary>
        T ProvideResourceByName<T>(string name) where T : UnityEngine.Object;
    }
}
