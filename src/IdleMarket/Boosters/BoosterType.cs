namespace Zaltanix.IdleMarket.Boosters
{
    /// <summary>
    /// The boosters; the upper-cased name is the static data key.
    /// </summary>
    public enum BoosterType
    {
        Bus,
        Shops,
        Checkouts
    }
}
