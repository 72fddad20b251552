namespace Zaltanix.IdleMarket.Tutorial
{
    /// <summary>
    /// The game's tutorials, in the order GameplaySystem starts them. The FSMs store these by
    /// value and the saves by name, so neither the order nor the names may change.
    /// </summary>
    public enum ETutorial
    {
        Basic,
        UpgradeShop,
        UpgradeParking,
        UpgradeCheckout,
        MoneyVans,
        BuildBackery,
        Evolution
    }
}
