using System.Collections.Generic;
using Services.Store;

namespace zaltanix.inapp
{
    /// <summary>The store's products by sku, with the prices that the store gives.</summary>
    public class NativeInAppSystem
    {
        public readonly Dictionary<string, NativeInApp> nativeInApps = new Dictionary<string, NativeInApp>();

        public NativeInAppSystem()
        {
            foreach (StoreProduct product in AppStore.QueryProducts())
            {
                nativeInApps[product.sku] = new NativeInApp { sku = product.sku, price = product.localizedPrice, priceValue = product.price };
            }
        }
    }
}
