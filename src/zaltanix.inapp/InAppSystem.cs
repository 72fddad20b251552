using System;
using Services.Store;
using UnityEngine;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys an in-app product: the store takes the payment and the game server validates the
    /// receipt. onDone receives the call; its result is CallResult.SERVER_ERROR when the store
    /// did not take the payment.
    /// </summary>
    public class InAppSystem
    {
        [Inject] private DiContainer _container;

        public void Purchase(InAppStaticModel inApp, string context, Action<CallInApp> onDone)
        {
            Debug.Log($"#InApp# Purchasing {inApp.sku} ({context}).");
            AppStore.Purchase(inApp.sku, (paid, receipt) =>
            {
                CallInApp call = _container.Instantiate<CallInApp>();
                if (!paid)
                {
                    call.result = CallResult.SERVER_ERROR;
                    onDone(call);
                    return;
                }

                call.SetPurchase(inApp.sku, receipt);
                call.Send(() => onDone(call));
            });
        }
    }
}
