namespace IdleMarket.Host
{
    /// <summary>The blank placeholder prefabs that the code loads by name (Resources.Load and the pools).</summary>
    public static class Prefabs
    {
        public static void Register()
        {
            CustomerPrefabs.Register();
        }
    }
}
