/*
 * A customer state that walks the group to the market exit. Once the view reports arrival and at
 * least one second has passed since Enter, it calls MarketSystem.ExitMarket a single time for this
 * customer.
 */
using Zaltanix.IdleMarket.Market;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    internal class PeopleStateWayToParking : PeopleStateBase
    {
        private bool informed = false;
        private float timeToWait;

        public PeopleStateWayToParking(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {
        }

        public override void Enter()
        {
            timeToWait = 1.0f;
            informed = false;

            _model.targetPosition = _marketSystem.GetExitTransform().position;
            _view.GoToMarketExit();
        }

        public override void Exit()
        {
            base.Exit();
        }

        public override void Tick(float deltaTime)
        {
            if (timeToWait <= 0.0f && _view.TargetReached && !informed)
            {
                informed = true;
                _marketSystem.ExitMarket(_model.id);
            }

            // The countdown keeps falling below zero and only its sign matters. Arrival counts
            // only on ticks after a full second of deltaTime has been subtracted.
            timeToWait -= deltaTime;
        }
    }
}
