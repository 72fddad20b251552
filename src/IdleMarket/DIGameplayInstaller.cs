/*
 * Builds the gameplay scene's dependency graph in Zenject. Scene objects assigned in the inspector
 * are bound as the given instances, and plain classes are bound as singletons that the container
 * constructs itself. Three factories build car controllers and generator models from their
 * arguments. The call services are bound with no scope, so they are transient. Several singletons
 * are NonLazy, so the container builds them when it starts even if nothing injects them.
 */
using Zaltanix.IdleMarket;
using Zaltanix.IdleMarket.Calls;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Parking.MoneyVans;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Selection;
using Zaltanix.IdleMarket.Tutorial;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.Messaging;
using Zaltanix.UnitWalk;
using zaltanix.kernel;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket
{
    public class DIGameplayInstaller : MonoInstaller<DIGameplayInstaller>
    {
        [SerializeField] private GameplaySystem _gameplaySystem;
        [SerializeField] private Pool.GameObjectPool _gameplayPool;
        [SerializeField] private UISystem _uiSystem;
        [SerializeField] private CheckoutSystem _checkoutSystem;
        [SerializeField] private CarSystem _carSystem;
        [SerializeField] private MarketSystem _marketSystem;
        [SerializeField] private MoneyVanSystem _moneyVanSystem;
        [SerializeField] private TutorialSystem _tutorialSystem;
        
        public override void InstallBindings()
        {
            //Runtime systems
            Container.Bind<GameplaySystem>().FromInstance(_gameplaySystem);
            // NonLazy makes the container construct this singleton at startup rather than at its
            // first injection.
            Container.Bind<PeopleSystem>().AsSingle().NonLazy();
            Container.Bind<VIPSystem>().AsSingle().NonLazy();
            Container.Bind<PathFindingSystem>().AsSingle().NonLazy();
            // Bound under the id "gameplay", so only injections that ask for that id receive this
            // pool, as GameplaySystem does.
            Container.Bind<Pool.GameObjectPool>().WithId("gameplay").FromInstance(_gameplayPool);
            Container.Bind<MarketSystem>().FromInstance(_marketSystem); 
            Container.Bind<MarketAnalytics>().AsSingle();
            Container.Bind<SelectSystem>().AsSingle();
            Container.Bind<UISystem>().FromInstance(_uiSystem);
            Container.Bind<CheckoutSystem>().FromInstance(_checkoutSystem); 
            Container.Bind<CarSystem>().FromInstance(_carSystem);
            Container.Bind<MoneyVanSystem>().FromInstance(_moneyVanSystem);
            Container.Bind<TutorialSystem>().FromInstance(_tutorialSystem);
            Container.Bind<Boosters.BoostersSystem>().AsSingle();
            Container.Bind<Utils.ReviewSystem>().AsSingle().NonLazy();
            Container.Bind<QuestController>().AsSingle();
            Container.Bind<UnitWalkSystem>().AsSingle();
            
            // Both premium research types are singletons, so the controller and every other
            // consumer share one runtime model.
            Container.Bind<PremiumResearchController>().AsSingle();
            Container.Bind<PremiumResearchRuntimeModel>().AsSingle();
            
            //Factories
            Container.BindFactory<CarModel, CarView, CarController, CarController.Factory>();
            // The last two type arguments are the product and its factory, and the earlier ones
            // are passed through Create to the constructor, here a CarModel and a CarVIPView.
            Container.BindFactory<CarModel, CarVIPView, CarVIPController, CarVIPController.Factory>();
            // GeneratorModel.Factory builds a GeneratorModel from its static definition and the
            // MarketModel it belongs to.
            Container.BindFactory<GeneratorStaticModel, MarketModel, GeneratorModel, GeneratorModel.Factory>();  
            
            // Call services
            Container.Bind<CallLevelUpPremium>();
            // Like the binding above, these have no scope, so each injection gets a new instance.
            Container.Bind<CallDroneKill>();
            Container.Bind<CallConsumeBoost>();
            Container.Bind<CallClaimVideoPrize>();
            Container.Bind<CallMultiplyEarnings>();
            Container.Bind<CallRefreshSession>();
        }
    }
}
