/*
 * Drives one generator employee through a repeating cycle. It waits a short random delay, becomes
 * ready, receives a customer, waits for the customer to arrive, produces for a timed period, then
 * reports the sale and starts over. EmployeeController holds the state machine and is stepped by
 * Tick. EmployeeModel carries the phase, timers and current customer the controller works on, and
 * EmployeeView animates and walks the employee's object. Outside code polls IsWaitingCustomer,
 * hands over a customer with SetCustomer and has the customer call CustomerArrived, after which
 * Tick counts production down to EndProducing.
 */
using System;
using System.Xml.Schema;
using DG.Tweening;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.Messaging;
using Zaltanix.UnitWalk;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Generators
{
    public class EmployeeController
    {
        [Inject] protected IMessageBus MessageBus { get; private set; }
        
        [Inject] private MarketSystem _marketSystem;

        [Inject] UnitWalkSystem _unitWalkSystem;
        
        private EmployeeModel _model;
        private GeneratorView _generatorView;
        private GeneratorModel _generatorModel;
        private EmployeeView _view;
        private float _nextUpdateWidget;

        /// <summary>
        /// Makes the walk back to the origin happen once per search period: it is set on the first
        /// WAITING_TO_SEARCH tick and cleared while producing.
        /// </summary>
        private bool sentToOrigin = false;

        public bool IsProcessingClient => _model.phase == EmployeeModel.ePhase.PRODUCING;
        /// <summary>
        /// Returns -1 when no customer has been assigned. EndProducing does not clear
        /// peopleDispatching, so after a sale this keeps reporting the last customer's id until
        /// SetCustomer runs again.
        /// </summary>
        public int CurrentCustomerId => _model.peopleDispatching != null ? _model.peopleDispatching.GetId() : -1;

        public EmployeeController(EmployeeModel model, GeneratorView view, GeneratorModel generatorModel)
        {
            _model = model;
            _generatorView = view;
            _generatorModel = generatorModel;
            
            // The view is bound to the generator view's employee object at this model's index, so
            // each employee index needs a matching object there.
            _view = new EmployeeView(model, view.GetEmployeeGameObject(model.Index));
        }

        public void RefreshVisual(GameObject visual)
        {
            _view.AssignReferences(visual);
        }
        
        public int GetIndex()
        {
            return _model.Index;
        }

        public void SearchCustomers()
        {
            _model.phase = EmployeeModel.ePhase.WAITING_TO_SEARCH;
			// A random 0 to 0.5 s delay spreads out when employees turn READY; e.g. called at
			// Time.time 10, the search ends somewhere between 10 and 10.5.
			_model.nextTimeSearch = Time.time + UnityEngine.Random.Range(0f, 0.5f);
        }

        internal void Tick(float deltaTime)
        {
            switch (_model.phase) {
                // A new model starts in NONE. StartSearching sets WAITING_TO_SEARCH without
                // touching nextTimeSearch, so with its default of 0 the employee turns READY on
                // the following tick.
                case EmployeeModel.ePhase.NONE:
                    _model.StartSearching();
                    break;
                case EmployeeModel.ePhase.WAITING_TO_SEARCH:
                    StateWaitingToSearch();
                    
                    if (!sentToOrigin)
                    {
                        sentToOrigin = true;
                        _view.MoveToOrigin();
                    }
                    break;
                case EmployeeModel.ePhase.PRODUCING:
                    // Counts down toward the next progress widget refresh; UpdateProduction reads
                    // and refills it.
                    _nextUpdateWidget -= deltaTime;
                    StateProducing(deltaTime);
                    sentToOrigin = false;
                    break;
            }
            // The view ticks in every phase, so animation variations and walking continue whatever
            // the state.
            _view.Tick(deltaTime);
        }

        internal bool IsWaitingCustomer()
        {
            return _model.phase == EmployeeModel.ePhase.READY;
        }

        /// <summary>
        /// Subtracts frame time from the remaining production time. While time remains it sends the
        /// remaining fraction to the widget, otherwise it ends production; e.g. TimeToProduce 4
        /// with 1 s left sends 0.25.
        /// </summary>
        private void StateProducing(float deltaTime)
        {
            _model.timeToEndProduction -= deltaTime;
            if (_model.timeToEndProduction > 0f)
            {
                UpdateProduction(_model.timeToEndProduction / (float)_generatorModel.TimeToProduce);
            }
            else 
            {
                EndProducing();
            }
        }

        /// <summary>
        /// Gives a READY employee a customer. It shows food on the customer's table, records this
        /// generator's bitId as visited and asks the customer to walk over. It then sets
        /// WAIT_PEOPLE_TO_ARRIVE, where Tick does nothing until CustomerArrived consumes the
        /// remainingCustomersToArrive flag.
        /// </summary>
        internal void SetCustomer(People.PeopleController peopleController)
        {
            _model.peopleDispatching = peopleController;
            _model.peopleDispatching.table.ShowFood(); 
            _model.phase = EmployeeModel.ePhase.WAIT_PEOPLE_TO_ARRIVE;
            _model.peopleDispatching.MarkHasVisited(_generatorModel.bitId);
            _model.remainingCustomersToArrive = true;
            _model.peopleDispatching.ComeToEmployee(this, _model.peopleDispatching.GetFirstManWorldPosition());

            // If the generator has a table for this customer, the customer is bound to it and the
            // employee walks to its entry point. With NO_TABLE_INDEX the employee stays where it
            // is.
            int tableIndex = _generatorModel.FindTableIndexForCostumer(_model.peopleDispatching.GetId());

            if (tableIndex != Shops.Table.NO_TABLE_INDEX)
            {
                Shops.Table table = _generatorView.GetTable(tableIndex);

                _model.peopleDispatching.SetOnEmployee(this, table);
                _view.MoveToPosition(table.entryPoint.position, _unitWalkSystem);
            }
        }

        /// <summary>
        /// Skips the walk-in by jumping straight to PRODUCING and clearing
        /// remainingCustomersToArrive, so a later CustomerArrived does nothing. Because
        /// StartProducing is not called, timeToEndProduction, the widget delay, the work animation
        /// and the started event are left as they were.
        /// </summary>
        internal void SetCustomerInstantly(People.PeopleController peopleController)
        {
            SetCustomer(peopleController);

            _model.phase = EmployeeModel.ePhase.PRODUCING; 
            _model.remainingCustomersToArrive = false;
            _generatorView.StartProduction(_model.Index);
        }
		
		private void StateWaitingToSearch()
		{
			if (Time.time < _model.nextTimeSearch)
			{
				return;
			}

			_model.phase = EmployeeModel.ePhase.READY;
		}

		public void StartProducing()
		{
			_model.phase = EmployeeModel.ePhase.PRODUCING;
			// Boosted generators produce instantly: a remaining time of 0 makes the next PRODUCING
			// tick call EndProducing.
			_model.timeToEndProduction = _generatorModel.IsBoosted ? 0f : _generatorModel.TimeToProduce;
            _generatorView.StartProduction(_model.Index);
            // The first widget refresh comes after 0.1 s of production.
            _nextUpdateWidget = 0.1f;
            _view.StartWork();
            MessageBus.Notify(new PeopleBuyProductStartedEvent());
		}

        public void CustomerArrived()
        {
            // Only the first arrival starts production; repeat calls and calls after
            // SetCustomerInstantly are ignored.
            if (!_model.remainingCustomersToArrive) return;
            _model.remainingCustomersToArrive = false;
            StartProducing();
        }
        

        internal void RefreshPeoplePoint()
        {             
            if(_model.peopleDispatching != null)
            {
                // Only a customer still walking in or being served is redirected to this employee
                // index's customer position.
                if (_model.phase == EmployeeModel.ePhase.PRODUCING || _model.phase == EmployeeModel.ePhase.WAIT_PEOPLE_TO_ARRIVE)
                {
                    _model.peopleDispatching.SetPositionTarget(_generatorView.GetCostumerPosition(_model.Index));
                }                
            }
        }

        private void UpdateProduction(float progress)
        {
            
            // Throttles widget updates: once the countdown drops below zero, one update is sent
            // and 0.05 s is added back. Updates therefore come roughly every 0.05 s after the
            // first 0.1 s.
            if (_nextUpdateWidget < 0f)
            {
                _nextUpdateWidget+= 0.05f;
                _generatorView.UpdateProductionStatus(_model.Index, progress);
            }
        }

        /// <summary>
        /// Needs a current customer. It stops the work animation and production display, then frees
        /// the customer's table if occupiedTables lists that customer id. It counts one attended
        /// customer for this generator, reports the sale with the current production value,
        /// restarts the search and notifies listeners.
        /// </summary>
        public void EndProducing()
        {
            GeneratorController controller = _marketSystem.FindController(_generatorModel.id) as GeneratorController;
            People.PeopleController peopleController = _model.peopleDispatching;

            _view.StopWork();
            _generatorView.EndProduction(_model.Index);
            foreach (int key in _generatorModel.occupiedTables.Keys)
            {
                if (_generatorModel.occupiedTables[key] == peopleController.GetId())
                {
                    Shops.Table table = peopleController.table;
                    controller.FreeTable(table);
                    // Only the first matching entry frees a table.
                    break;
                }
            }
            _marketSystem.AddToStatistic(QuestConstants.GetAttendedCustomerStatistic(_generatorModel.id), 1d);
            _marketSystem.PeopleDispatched(_model.peopleDispatching.GetModel().id, _generatorModel.GetCurrentProduction());
            SearchCustomers();
            MessageBus.Notify(new PeopleBuyProductFinishedEvent());
        }
    }

    /// <summary>
    /// Plain state that EmployeeController reads and writes for one employee slot; Index is fixed
    /// at construction.
    /// </summary>
    public class EmployeeModel
    {
        public int Index { get; private set; }
        public ePhase phase;
        public float nextTimeSearch;
        public bool remainingCustomersToArrive;
        public float timeToEndProduction;
        public People.PeopleController peopleDispatching;


        public EmployeeModel(int index)
        {
            Index = index;
        }

        public void StartSearching()
        {
            phase = ePhase.WAITING_TO_SEARCH;
        }

        /// <summary>
        /// Listed in the order one cycle visits them: NONE only at start, then WAITING_TO_SEARCH,
        /// READY, WAIT_PEOPLE_TO_ARRIVE, PRODUCING and back to WAITING_TO_SEARCH.
        /// </summary>
        public enum ePhase
        {
            NONE,
            WAITING_TO_SEARCH,
            READY,
            WAIT_PEOPLE_TO_ARRIVE,
            PRODUCING,
        }
    }

    /// <summary>
    /// Animates one employee object and walks its first child through a UnitWalkController, passing
    /// itself as the callback target. While working, it alternates between the table destination
    /// and its starting position, pausing 1 s at each end.
    /// </summary>
    public class EmployeeView : IUnitWalkEvents 
    {
        private Animator _animator;
        private EmployeeModel _model;
        private bool _working;
        private float _timerBreakAnimation;
        public UnitWalkController _unitWalkController;
        private GameObject _employeeObject;
        private Transform _visualManObject;
        private bool initialized = false;
        private Vector3 _initialPosition;
        private UnitWalkSystem _unitWalkSystem;
        private Vector3 _tableDestination;
        private bool moveToTable = false;
        private float timeToMove = 0;
        private bool moving;

        public EmployeeView(EmployeeModel model, GameObject employeeObject)
        {
            _employeeObject = employeeObject;
            _model = model;
            _animator = employeeObject.GetComponent<Animator>();
        }

        public void StartWork()
        {
            if (_animator != null)
            {
                _animator.SetBool("working", true);
            }

            _working = true;
            // The first variation fires 0.2 to 2 s into work; Tick then spaces later ones 1 to 3 s
            // apart.
            _timerBreakAnimation = UnityEngine.Random.Range(0.2f, 2f);
        }

        public void StopWork()
        {
            if (_animator != null)
            {
                _animator.SetBool("working", false);
            }

            _working = false;
        }

        public void MoveToOrigin()
        {
            // Does nothing until MoveToPosition has run once, since the walk system and origin are
            // only known from then. Going through MoveToPosition also replaces the table
            // destination with the origin.
            if (_unitWalkSystem != null)
            {
                MoveToPosition(_initialPosition, _unitWalkSystem);
            }
        }

        public void MoveToPosition(Vector3 position, UnitWalkSystem unitWalkSystem)
        {
            _tableDestination = position;
            _unitWalkSystem = unitWalkSystem;
            moveToTable = true;
            timeToMove = 1f;
            // Lazy setup on the first move: the walk controller, the visual child (child 0) and
            // the origin position are fetched once.
            if (!initialized)
            {
                initialized = true;
                _unitWalkController = _employeeObject.GetComponent<UnitWalkController>();
                _visualManObject = _employeeObject.transform.GetChild(0);
                _unitWalkController.Initialize(_unitWalkSystem, _visualManObject, this, false);
                _initialPosition = _visualManObject.position;
            }
            MoveEmployee();
        }

        /// <summary>
        /// Rebinds the view to a replacement object. The walk controller is reinitialized here only
        /// if a walk system is already known; otherwise the first MoveToPosition sets it up on the
        /// new object.
        /// </summary>
        public void AssignReferences(GameObject employeeObject)
        {
            _employeeObject = employeeObject;
            _unitWalkController = _employeeObject.GetComponent<UnitWalkController>();
            _visualManObject = _employeeObject.transform.GetChild(0);
            if (_unitWalkSystem != null)
            {
                _unitWalkController.Initialize(_unitWalkSystem, _visualManObject, this, false);                
            }
        }

        private void MoveEmployee()
        {
            moving = true;
            // moveToTable picks the target, and OnPathCompleted flips it after each arrival.
            if (moveToTable)
            {
                _unitWalkController.speedForPath = 3f;
                _unitWalkController.MoveWithPathfinding(_visualManObject.position, _tableDestination, "", "");
            }
            else
            {
                _unitWalkController.speedForPath = 3f;
                _unitWalkController.MoveWithPathfinding(_visualManObject.position, _initialPosition, "", "");    
            }
        }
        
        public void Tick(float deltaTime)
        {
            if (_working)
            {
                _timerBreakAnimation -= deltaTime;
                if (_timerBreakAnimation < 0f)
                {
                    if (_animator != null)
                    {
                        _animator.SetTrigger("work_variation");
                    }
                    _timerBreakAnimation = UnityEngine.Random.Range(1f, 3f);
                }

                // While working and standing still, the 1 s pause runs out and the next leg of the
                // back-and-forth starts.
                if (!moving && initialized)
                {
                    timeToMove -= deltaTime;
                    if (timeToMove <= 0)
                    {
                        MoveEmployee();
                    }
                }
            }
        }
        
        public void OnSegmentCompleted(Vector3 newDirection)
        {
            // Zeroing y keeps the turn horizontal. Killing running tweens first stops an earlier
            // turn from competing with the new one.
            newDirection.y = 0;
            _employeeObject.transform.DOKill();
            _employeeObject.transform.DOLookAt(_employeeObject.transform.position + newDirection, 0.2f);
        }

        public void OnPathCompleted()
        {
            // Ignored before initialization. It flips the target so the next leg goes the other
            // way and restarts the 1 s pause.
            if (initialized)
            {
                moving = false;
                moveToTable = !moveToTable;
                timeToMove = 1f;   
            }
        }
    }
}
