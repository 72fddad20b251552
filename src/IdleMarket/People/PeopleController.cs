/*
 * Controls one customer group by pairing a PeopleModel with its PeopleView and running a state
 * machine over the model's status. Initialize builds one state object per status and wires the
 * view's table callbacks. It must run before any status change, because EnterStatus looks states
 * up in that dictionary. Public methods write targets or references into the model, then either
 * enter a status or ask the view to move, and Tick passes frame time to the last entered state.
 * Market-wide steps, such as entering the market or returning to the wait zone, go back through
 * MarketSystem by the model's id.
 */
using Zaltanix.IdleMarket;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Shops;
using Zaltanix.IdleMarket.VIP;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleController
    {
        public Vector3 WorldPosition => _view.VisualWorldPosition;
        public GameObject VisualObject => _view.VisualObject;
        public GameObject FirstCustomerObject => _view.FirstCustomer.gameObject;
        public GameObject SecondCustomerObject => _view.SecondCustomer.gameObject;
        public GameObject ThirdCustomerObject => _view.ThirdCustomer.gameObject;
        public GameObject FourthCustomerObject => _view.FourthCustomer.gameObject;

        /// <summary>
        /// Table the group is using or heading to; OnLeaveTable sets it back to null.
        /// </summary>
        public Table table { get; private set; }

        public bool IsPurchasingInMarket
        {
            get
            {
                // Splits statuses into in-market shopping and everything outside or on the way
                // out. All ten enum values are listed, so the logged default only fires for a
                // value outside the enum.
                switch (_model.status)
                {
                    case PeopleModel.eStatus.PARKING:
                    case PeopleModel.eStatus.WAY_TO_PARKING:
                    case PeopleModel.eStatus.EXIT:
                    case PeopleModel.eStatus.VIP_PATH:
                    case PeopleModel.eStatus.NONE:
                        return false;
                    case PeopleModel.eStatus.WAITING:
                    case PeopleModel.eStatus.WAY_TO_SHOP_QUEUE:
                    case PeopleModel.eStatus.WAY_TO_EMPLOYEE:
                    case PeopleModel.eStatus.WAY_TO_CHECKOUT:
                    case PeopleModel.eStatus.CHECKOUT:
                        return true;
                    default:
                        Debug.LogError("IsPurchasingInMarket not defined for the status " + _model.status);
                        return false;
                }
            }
        }

        private MarketSystem _marketSystem;
        private PeopleModel _model;
        private PeopleView _view;
        private PeopleSystem _peopleSystem;
        private VIPSystem _vipSystem;

        /// <summary>
        /// One state object per status, created once in Initialize and reused on every visit, so a
        /// state's fields carry over unless its Enter resets them.
        /// </summary>
        private Dictionary<PeopleModel.eStatus, PeopleStateBase> _states;
        
        /// <summary>
        /// Current state. It stays null until the first EnterStatus, so Tick does nothing before
        /// then.
        /// </summary>
        private PeopleStateBase _lastStatus;

        /// <summary>
        /// True from MoveToTable until OnTableReached runs on arrival.
        /// </summary>
        public bool movingToTable;

        public PeopleController(
            MarketSystem marketSystem,
            PeopleModel model,
            PeopleView view,
            PeopleSystem peopleSystem,
            VIPSystem vipSystem)
        {
            _marketSystem = marketSystem;
            _model = model;
            _view = view;
            _peopleSystem = peopleSystem;
            _vipSystem = vipSystem;
        }

        public void Initialize()
        {
            _states = new Dictionary<PeopleModel.eStatus, PeopleStateBase>()
            {
                { PeopleModel.eStatus.WAITING, new PeopleStateWaiting(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.WAY_TO_SHOP_QUEUE, new PeopleStateWayToShop(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.WAY_TO_EMPLOYEE, new PeopleStateWayToEmployee(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.WAY_TO_CHECKOUT, new PeopleStateWayToCheckout(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.CHECKOUT, new PeopleStateCheckout(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.WAY_TO_PARKING, new PeopleStateWayToParking(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.EXIT, new PeopleStateExit(_model, _view, _marketSystem,_peopleSystem) },
                { PeopleModel.eStatus.NONE, new PeopleStateBase(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.PARKING, new PeopleStateParking(_model, _view, _marketSystem) },
                { PeopleModel.eStatus.VIP_PATH, new PeopleStateMoveVIP(_model, _view, _marketSystem, _vipSystem) }
            };

            // Callbacks are assigned before the view is initialized, so the view already has them
            // when Initialize runs.
            _view.OnSitOnTable = OnSitOnTable;
            _view.OnLeaveTable = OnLeaveTable;

            _view.Initialize(_model);
        }

        public void SetExtraTimeInWaitingZone(float extraTimeInWaitingZone)
        {
            _model.extraTimeForNextWaitInZone = extraTimeInWaitingZone;
        }

        /// <summary>
        /// Links the car and its parking slot, then spawns the view, without changing status.
        /// </summary>
        public void EnablePerson(int parkingSlotIndex, CarController car)
        {
            _model.car = car;
            car.AssociateWithParkingSlot(parkingSlotIndex);
            _view.SpawnPerson();
        }

        public void StartFromCar(int parkingSlotIndex, CarController car)
        {
            EnablePerson(parkingSlotIndex, car);

            // The market is told about this id only once the view reaches the sidewalk.
            _view.GoToMarketSidewalk(() => { _marketSystem.EnterToMarket(_model.id); });
        }

        public void StartFromBus(Vector3 point)
        {
            // Clearing the car makes HasCar false and makes the model's parkingSlot report
            // NO_PARKING_SLOT_INDEX.
            _model.car = null;

            _view.SpawnAt(point);

            _view.GoFromBusToMarket(() => { _marketSystem.EnterToMarket(_model.id); });
        }

        public void ExitMarketAngry()
        {
            _view.Angry();
            // Leaving angry goes through WAY_TO_PARKING, the same status as a normal exit.
            GoToExit();
        }

        public int GetId()
        {
            return _model.id;
        }

        public bool InCheckoutPosition()
        {
            return _view.TargetReached;
        }

        public bool HasVisited(int zoneId)
        {
            // visitedZonesORed is a bit set, so zoneId is expected to be a single-bit flag. For
            // example, visited 0b0101 and zoneId 4 give 4 > 0, which is true.
            return (_model.visitedZonesORed & zoneId) > 0;
        }

        public void MarkHasVisited(int zoneId)
        {
            // XOR toggles the bit, so marking the same zone a second time clears it again while
            // the count still grows. Call this once per zone.
            _model.visitedZonesORed ^= zoneId;
            _model.totalVisitedZones++;
        }

        public GameObject Dispose()
        {
            // Disposes the view, then hands its GameObject back to the caller to deal with.
            _view.Dispose();

            return _view.gameObject;
        }

        public void Tick(float deltaTime)
        {
            if (_lastStatus != null) _lastStatus.Tick(deltaTime);
        }

        public int GetZonesVisited()
        {
            return _model.totalVisitedZones;
        }

        internal void ExitMarket()
        {
            EnterStatus(PeopleModel.eStatus.EXIT);
        }

        internal void GoToExit()
        {
            EnterStatus(PeopleModel.eStatus.WAY_TO_PARKING);
        }

        internal void GoToCheckout()
        {
            EnterStatus(PeopleModel.eStatus.WAY_TO_CHECKOUT);
        }

        public void GoToCheckoutWithAngryFX()
        {
            _view.Angry();
            EnterStatus(PeopleModel.eStatus.WAY_TO_CHECKOUT);
        }

        public void GoToWaitingZone()
        {
            EnterStatus(PeopleModel.eStatus.WAITING);
        }

        public void EnterParking()
        {
            EnterStatus(PeopleModel.eStatus.PARKING);
        }

        public void EnterNoneState()
        {
            EnterStatus(PeopleModel.eStatus.NONE);
        }

        public double GetValue()
        {
            return _model.accumulatedCash;
        }

        public void EnterCheckout(CheckoutController checkoutController)
        {
            _model.checkoutController = checkoutController;
            // The checkout must be stored first, because the CHECKOUT state's Enter asks it for
            // this id's queue position.
            EnterStatus(PeopleModel.eStatus.CHECKOUT);
        }

        public void SetPositionTarget(Vector3 targetPosition)
        {
            // Moves the view without changing status, so the current state keeps ticking.
            _model.targetPosition = targetPosition;
            _view.MoveToTargetPosition();
        }

        public void MoveToTable(Table table)
        {
            // Records the table in this controller and in the model, then walks to its entry
            // point. OnTableReached sits the group down on arrival.
            this.table = table;
            movingToTable = true;
            _model.tableIndex = table.index;
            _model.targetPosition = table.entryPoint.position;

            _view.MoveToTargetPosition(OnTableReached);
        }

        public void SitOnTableInstantly(Table table)
        {
            // Skips the walk and leaves movingToTable untouched, placing the group straight at the
            // table.
            this.table = table;
            _model.tableIndex = table.index;
            _model.targetPosition = table.entryPoint.position;

            _view.SitOnTableInstantly(table);
        }

        public void RefresTable(Table table)
        {
            // Swaps only the reference; the model's tableIndex keeps its value.
            this.table = table;
        }

        private void OnTableReached()
        {
            movingToTable = false;
            _view.SitOnTable(this.table);
        }

        private void OnSitOnTable()
        {
        }

        public void LeaveTable()
        {
            _view.LeaveTable(table);
        }

        private void OnLeaveTable()
        {
            // Runs when the view reports it has left the table. Table state is reset before the
            // market is asked to put this id back into the wait zone.
            _model.tableIndex = Table.NO_TABLE_INDEX;
            table = null;

            _marketSystem.EnterWaitZone(_model.id);
        }

        public bool GetTargetReached()
        {
            return _view.TargetReached;
        }

        #region GENERATORS_EMPLOYEES
        public PeopleModel GetModel()
        {
            return _model;
        }

        public void ComeToEmployee(EmployeeController employeeController, Vector3 generatorPosition)
        {
            // Targets are written before EnterStatus, so they are already in the model when the
            // new state's Enter runs.
            _model.targetEmployee = employeeController;
            _model.targetPosition = generatorPosition;
            EnterStatus(PeopleModel.eStatus.WAY_TO_EMPLOYEE);
        }

        public void SetOnEmployee(EmployeeController employeeController, Table table)
        {
            this.table = table;
            _model.targetEmployee = employeeController;
            _model.targetPosition = table.entryPoint.position;

            // Faces the table's entry point on the horizontal plane before sitting down instantly.
            Vector3 dir = table.entryPoint.position - _view.transform.position;
            dir.y = 0;
            dir.Normalize();
            _view.transform.forward = dir;

            _view.SitOnTableInstantly(this.table);
            EnterStatus(PeopleModel.eStatus.WAY_TO_EMPLOYEE);
        }

        public void SetOnCheckout(Vector3 generatorPosition)
        {
            // Teleports to the target, then issues a move to that same point, without changing
            // status.
            _model.targetPosition = generatorPosition;
            _view.TeleportToPosition(generatorPosition);
            _view.MoveToTargetPosition();
        }

        public void ComeToShop(GeneratorController generator, Vector3 queuePosition)
        {
            _model.targetPosition = queuePosition;
            _model.targetZone = generator;
            EnterStatus(PeopleModel.eStatus.WAY_TO_SHOP_QUEUE);
        }

        public bool IsArrivedToShopQueue()
        {
            // Relies on the WAY_TO_SHOP_QUEUE entry being a PeopleStateWayToShop. Returns true
            // only while in that status and after that state has set its informedZone flag.
            return _model.status == PeopleModel.eStatus.WAY_TO_SHOP_QUEUE && ((PeopleStateWayToShop)_states[PeopleModel.eStatus.WAY_TO_SHOP_QUEUE]).informedZone;
        }

        public void AddValue(double v)
        {
            _model.accumulatedCash += v;
        }

        public void ExitFromZone()
        {
            EnterStatus(PeopleModel.eStatus.WAITING);
        }
        #endregion

        protected void EnterStatus(PeopleModel.eStatus newStatus)
        {
            // The old state's Exit runs before the status changes, then the new state's Enter
            // runs. Entering the current status again calls Exit and then Enter on the same
            // object.
            if (_lastStatus != null)
            {
                _lastStatus.Exit();
            }

            _model.status = newStatus;
            _lastStatus = _states[_model.status];
            _lastStatus.Enter();
        }

        public void PayInCheckout(double money)
        {
            _view.ShowPayInCheckoutFeedback(money);
        }

        public void GoToCheckoutAngry()
        {
            _view.ShowGoToCheckoutAngry();
        }

        public void TeleportToWaitZone()
        {
            // Reuses the targetPosition the model already holds rather than picking a new waiting
            // spot.
            _view.TeleportToPosition(_model.targetPosition);
            _view.MoveToTargetPosition();
        }

        public Vector3 GetFirstManWorldPosition()
        {
            return _view.GetManWorldPosition();
        }

        public int GetGroupSize()
        {
            return _model.groupSize;
        }

        public bool HasCar()
        {
            // False after StartFromBus, which clears the car.
            return _model.car != null;
        }

        /// <summary>
        /// Zenject factory that builds a controller from a model and a view, with the other
        /// constructor arguments resolved by injection.
        /// </summary>
        public class Factory : Factory<PeopleModel, PeopleView, PeopleController> { }
    }
}
