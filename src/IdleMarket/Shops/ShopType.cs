namespace Zaltanix.IdleMarket.UI
{
    /// <summary>Kinds of shop (named after the shop zone ids), used to pick the ambient sounds of a shop's customers.</summary>
    public enum ShopType
    {
        Default,
        Grocery,
        Bakery,
        Butcher,
        Fishmonger,
        Dairy
    }
}
