/*
 * Registers the market's static and dynamic models, the scene's save system and three call
 * factories with the Zenject container.
 */
using Zaltanix.Core.Game;
using Zaltanix.IdleMarket.Calls;
using Zaltanix.IdleMarket.Saves;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Model
{
    public class DiMarketDataInstaller : MonoInstaller
    {
        public SaveSystem saveSystem;

        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<MarketGameStaticModel>().To<MarketGameStaticModel>().AsSingle().NonLazy();
			Container.BindAllInterfacesAndSelf<MarketGameDynamicModel>().WithId("localplayer").To<MarketGameDynamicModel>().AsSingle().NonLazy();
			// An unnamed request for the dynamic model resolves to the single instance bound under
			// the "localplayer" id, so both kinds of lookup share one object.
			Container.BindAllInterfacesAndSelf<MarketGameDynamicModel>().To<MarketGameDynamicModel>().FromResolve("localplayer");
			Container.Bind<SaveSystem>().FromInstance(saveSystem).AsSingle();

			Container.BindFactory<CallSaveData, CallSaveData.Factory>().NonLazy();
			Container.BindFactory<CallLoadData, CallLoadData.Factory>().NonLazy();

			Container.BindFactory<CallClaimInapp, CallClaimInapp.Factory>().NonLazy();
		}
	}
}
