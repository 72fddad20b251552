/*
 * Defines the per-status behaviours of a customer group. PeopleController keeps one instance per
 * status, calls Exit on the old one and Enter on the new one when the status changes, and calls
 * Tick every frame on the current one. All states share the same model, view and MarketSystem, and
 * they work through model fields such as targetPosition and calls back into the market by id. The
 * base class has empty hooks and also serves as the NONE state.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Shops;
using Zaltanix.IdleMarket.VIP;
using System.Collections;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateBase
    {
        protected MarketSystem _marketSystem;
        protected PeopleModel _model;
        protected PeopleView _view;

        public PeopleStateBase(PeopleModel model, PeopleView view, MarketSystem marketSystem)
        {
            _marketSystem = marketSystem;
            _model = model;
            _view = view;
        }

        public virtual void Enter() { }
        public virtual void Tick(float deltaTime) { }
        public virtual void Exit() { }
    }

    class PeopleStateCheckout : PeopleStateBase
    {
        public PeopleStateCheckout(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {

        }

        public override void Enter()
        {
            // checkoutController must already be set; PeopleController.EnterCheckout stores it
            // before entering this status.
            _model.targetPosition = _model.checkoutController.GetPositionInQueue(_model.id);
            _view.MoveToTargetPosition();
        }

        public override void Exit()
        {
            base.Exit();
        }
    }

    class PeopleStateExit : PeopleStateBase
    {
        private PeopleSystem _peopleSystem;
        /// <summary>
        /// Ensures the car notification and the deletion happen once, even if Tick runs again
        /// before the group is removed.
        /// </summary>
        private bool readyToDelete;

        public PeopleStateExit(PeopleModel model, PeopleView view, MarketSystem market, PeopleSystem peopleSystem) : base(model, view, market)
        {
            _peopleSystem = peopleSystem;
        }

        public override void Enter()
        {
            // Reset on each entry because the same state object is reused.
            readyToDelete = false;
            _view.ExitMarket();
        }

        public override void Tick(float deltaTime)
        {
            if (_view.hasArrivedToZone && !readyToDelete)
            {
                if (_model.car != null) _model.car.OnePeopleReturned();
                readyToDelete = true;
                _peopleSystem.DeletePeople(_model.id);
            }
        }
    }

    class PeopleStateMoveVIP : PeopleStateBase
    {
        private VIPSystem _vipSystem;

        private float waitingTime;
        private int actualPoint;
        private Transform[] points;
        private bool fxShow;
        private double _totalMoneyPerPoint;

        private PeopleVIPView _vipView => _view as PeopleVIPView;

        public PeopleStateMoveVIP(PeopleModel model, PeopleView view, MarketSystem market, VIPSystem vipSystem) : base(model, view, market)
        {
            _vipSystem = vipSystem;
        }

        public override void Enter()
        {
            actualPoint = 0;

            // Gem rewards use the gem route. Otherwise the cash is split evenly over the money
            // route, for example 300 over 3 points gives 100 per point.
            if (_model.rewardVIPGems > 0)
            {
                points = _marketSystem.GetVIPGemsPathPoints();
            }
            else
            {
                points = _marketSystem.GetVIPMoneyPathPoints();

                _totalMoneyPerPoint = _model.accumulatedCash / points.Length;
            }

            fxShow = false;
            // With no points, the double division above yields a non-finite value instead of
            // throwing. The whole cash is then added at once and the VIP system is told this id
            // exits.
            if (!GoToNextPoint())
            {
                Debug.LogError("No points defined in market for VIP path!");
                _marketSystem.AddMoneyAmount(_model.accumulatedCash);
                _vipSystem.ExitMarket(_model.id);
            }
            waitingTime = 0;
        }

        public override void Exit()
        {
            _view.CancelPersonAnimation();
        }

        public override void Tick(float deltaTime)
        {
        }

        private IEnumerator WaitAndGoNextPoint()
        {
            yield return new WaitForSeconds(0.5f);
            if (!GoToNextPoint())
            {
                _vipSystem.ExitMarket(_model.id);
            }
            fxShow = false;
        }

        protected bool GoToNextPoint()
        {
            // Sets the next point as the target and advances the index. Returns false once every
            // point has been used.
            if (actualPoint < points.Length)
            {
                _model.targetPosition = points[actualPoint].position;
                _view.MoveToTargetPosition();
                actualPoint++;
                return true;
            }
            return false;
        }
    }

    class PeopleStateParking : PeopleStateBase
    {
        public PeopleStateParking(PeopleModel model, PeopleView view, MarketSystem marketSystem) : base(model, view, marketSystem)
        {

        }

        public override void Enter()
        {

        }

        public override void Exit()
        {
            
        }

        public override void Tick(float deltaTime)
        {
            
        }
    }

    class PeopleStateWaiting : PeopleStateBase
    {
        float waitingTime;

        public PeopleStateWaiting(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {

        }

        public override void Enter()
        {
            // The same state object is reused, so the timer is reset here.
            _model.targetPosition = _marketSystem.GetRandomWaitingPosition();
            _view.MoveToTargetPosition();
            waitingTime = 0;
        }

        public override void Exit()
        {
            // Extra time applies to one stay only and is cleared on leaving.
            _model.extraTimeForNextWaitInZone = 0;
            _view.CancelPersonAnimation();
        }

        public override void Tick(float deltaTime)
        {
            waitingTime += deltaTime;

            // The stay limit is the configured maximum plus this group's extra time. Once it is
            // passed, the market is asked on every tick to force the exit until the status
            // changes.
            if (waitingTime > MarketConfigurationStaticModel.maxTimeInWaitingZone + _model.extraTimeForNextWaitInZone)
            {
                _marketSystem.ForceExitWaitingZone(_model.id);
            }

            // On reaching a spot, a new random one is chosen, so the group keeps wandering.
            if (_view.TargetReached)
            {
                _model.targetPosition = _marketSystem.GetRandomWaitingPosition();
                _view.MoveToTargetPosition();
            }
        }
    }

    class PeopleStateWayToCheckout : PeopleStateBase
    {
        bool informed;
        float timeToWait;

        public PeopleStateWayToCheckout(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
        {

        }

        public override void Enter()
        {
            // Waits 1 second before joining the queue. informed limits AddToCheckoutQueue to one
            // call per entry.
            timeToWait = 1;
            informed = false;

            _model.targetPosition = _marketSystem.GetRandomCheckoutWaitingPosition();
            _view.MoveToTargetPosition();
        }

        public override void Exit()
        {
            base.Exit();
        }

        public override void Tick(float deltaTime)
        {
            if (timeToWait <= 0 && _view.TargetReached && !informed)
            {
                informed = true;
                _marketSystem.AddToCheckoutQueue(_model.id);
            }

            // The decrement comes after the check, so the queue is joined on the first tick where
            // at least 1 s has passed and the target is reached.
            timeToWait -= deltaTime;
        }
    }
}
