using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zenject;

namespace Zaltanix.IdleMarket.PremiumResearch
{
    /// <summary>
    /// Turns the premium researches the player owns into the runtime model.
    /// </summary>
    public class PremiumResearchController
    {
        [Inject] private MarketGameStaticModel _staticModel;
        [Inject(Id = "localplayer")] private MarketGameDynamicModel _dynamicModel;
        [Inject] private PremiumResearchRuntimeModel _runtimeModel;
        [Inject] private MarketSystem _marketSystem;

        public void Initialize()
        {
            _runtimeModel.Clear();
            foreach (string id in _staticModel.GetResearchesTemplateIds())
            {
                PremiumResearchDynamicModel owned = _dynamicModel.GetPremiumResearch(id);
                if (owned != null)
                {
                    _runtimeModel.Add(_staticModel.GetResearch(id), owned.level);
                }
            }
        }

        /// <summary>
        /// Recomputes the effects and refreshes the generators that show them.
        /// </summary>
        public void RefreshAll()
        {
            Initialize();
            foreach (var controller in _marketSystem.GetModel().generatorControllers.Values)
            {
                controller.RefreshVisuals();
            }
        }
    }
}
