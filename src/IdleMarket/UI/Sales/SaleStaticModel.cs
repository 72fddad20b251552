namespace Zaltanix.IdleMarket.UI.Sales
{
    /// <summary>
    /// A sales table row of the static data; the game reads none of its fields.
    /// </summary>
    public class SaleStaticModel
    {
    }
}
