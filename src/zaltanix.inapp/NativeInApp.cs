namespace zaltanix.inapp
{
    /// <summary>A product as the store offers it: its price as the store shows it, and the amount.</summary>
    public class NativeInApp
    {
        public string sku;
        public string price;
        public decimal priceValue;
    }
}
