/*
 * A customer state that waits for the view to report that the group reached its target. It then
 * tells the model's target employee that the customer arrived, once per entry into the state.
 * Enter resets the guard flag.
 */
using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
    internal class PeopleStateWayToEmployee : PeopleStateBase
    {
        private bool informedZone = false;

        public PeopleStateWayToEmployee(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {

        }

        public override void Enter()
        {
            informedZone = false;
        }

        public override void Exit()
        {
            base.Exit();
        }

        public override void Tick(float deltaTime)
        {
            if(_view.TargetReached && !informedZone)
            {
                _model.targetEmployee.CustomerArrived();
                informedZone = true;
            }
        }
    }
}
