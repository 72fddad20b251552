namespace zaltanix.corebase
{
    /// <summary>
    /// The game's static data as the shared systems see it, whatever the game's own model types.
    /// </summary>
    public interface IGameStaticModel
    {
        /// <summary>
        /// The in-app product with this SKU, or null.
        /// </summary>
        InAppStaticModel GetInApp(string sku);

        /// <summary>
        /// The game's configuration object (the game casts it to its own type).
        /// </summary>
        object GetConfiguration();
    }
}
