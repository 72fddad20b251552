// Stand-in for the platform in-app store (Google Play Billing, App Store): it offers no products
// and answers every purchase unpaid.
using System;

namespace Services.Store
{
    public class StoreProduct
    {
        public string sku;
        public string localizedPrice;
        public decimal price;
    }

    public static class AppStore
    {
        /// <summary>The products that the store offers, with their local prices.</summary>
        public static StoreProduct[] QueryProducts()
        {
            return Array.Empty<StoreProduct>();
        }

        /// <summary>Answers whether the product was paid, and the receipt when it was.</summary>
        public static void Purchase(string sku, Action<bool, string> onResult)
        {
            Console.WriteLine($"[Store] purchase of {sku} not paid");
            onResult(false, null);
        }
    }
}
