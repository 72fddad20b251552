/*
 * A customer state that sends the group's view toward the model's current target position on
 * Enter. When the view reports arrival, it sets the public informedZone flag, which is cleared
 * again on every Enter.
 */
using Zaltanix.IdleMarket.Market;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    internal class PeopleStateWayToShop : PeopleStateBase
    {
        public bool informedZone = false;

        public PeopleStateWayToShop(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {

        }

        public override void Enter()
        {
            informedZone = false;

            _view.MoveToTargetPosition();
        }

        public override void Exit()
        {
            base.Exit();
        }

        public override void Tick(float deltaTime)
        {
            if (_view.TargetReached && !informedZone)
            {
                informedZone = true;
            }
        }
    }
}
