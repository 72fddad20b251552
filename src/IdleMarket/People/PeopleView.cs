/*
 * Drives the visuals of one customer group: a container holding Man children, of which the first
 * groupSize are active and move together. Each movement call gives every active member a walk with
 * a shared callback. When all active members report a finished path, OnPersonFinishesPath sets
 * TargetReached, which the customer states poll, and runs the completion action.
 * MoveToTargetPosition has the first member compute one path that all members then follow. Table
 * seating uses DOTween sequences of staggered jumps, raises OnSitOnTable and OnLeaveTable when
 * done, and starts and stops the eating sounds.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Utils.Audio;
using Zaltanix.UnitWalk;
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Shops;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.VIP;
using zaltanix.corebase;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleView : MonoBehaviour
    {
        [Inject]
        protected MarketSystem _marketSystem;

        [Inject]
        private UnitWalkSystem _unitWalkSystem;

        [Header("Parameters")]
        [SerializeField]
        private float _minClientSpawnTime = 0.1f;
        [SerializeField]
        private float _maxClientSpawnTime = 0.1f;

        [Header("References")]
        [SerializeField]
        protected Transform _groupContainer;

        [Header("Fx")]
        [SerializeField]
        protected ParticleSystem _payFx;
        [SerializeField]
        private ParticleSystem _angryFx;
        [SerializeField]
        private ParticleSystem _angryOfWaitingFx;
        [SerializeField]
        private AudioClip[] _paySounds;
        [SerializeField]
        private AudioSource _audio;
        [SerializeField]
        private ShopRelatedSounds _eatingSounds;

        /// <summary>
        /// Set true when the current movement or seating finishes and cleared when a new path is
        /// requested. The customer states read it each tick.
        /// </summary>
        [ReadOnly]
        public bool TargetReached;
        /// <summary>
        /// Set true only when an exit walk (to the car or off the map) completes, and cleared when
        /// ExitMarket starts one.
        /// </summary>
        [ReadOnly]
        public bool hasArrivedToZone;

        public Action OnSitOnTable;
        public Action OnLeaveTable;

        [Inject]
        protected IGameStaticModel StaticModel { get; private set; }

        /// <summary>
        /// Cast again on each access, so the static model's configuration must be a
        /// MarketConfigurationStaticModel.
        /// </summary>
        MarketConfigurationStaticModel _config => (MarketConfigurationStaticModel)StaticModel.GetConfiguration();

        protected PeopleModel _model;

        protected Man[] _peopleInGroup;

        /// <summary>
        /// IsParkingFinished reports its negation. The completion callbacks of GoToMarketSidewalk
        /// and GoFromBusToMarket clear it.
        /// </summary>
        protected bool goingToParking;

        Action _onPathCompletedFunction;

        public float MovementSpeed => _config.clientSpeed;
        /// <summary>
        /// The position of the first group member, or of the container when it has no Man children.
        /// </summary>
        public Vector3 VisualWorldPosition
        {
            get
            {
                if (_peopleInGroup.Length >= 1)
                    return _peopleInGroup[0].transform.position;
                return _groupContainer.position;
            }
        }

        public GameObject VisualObject
        {
            get
            {
                return _groupContainer.gameObject;
            }
        }

        /// <summary>
        /// These four accessors index the member array directly, so they need at least that many
        /// Man children.
        /// </summary>
        public Man FirstCustomer
        {
            get
            {
                return _peopleInGroup[0];
            }
        }

        public Man SecondCustomer
        {
            get
            {
                return _peopleInGroup[1];
            }
        }

        public Man ThirdCustomer
        {
            get
            {
                return _peopleInGroup[2];
            }
        }

        public Man FourthCustomer
        {
            get
            {
                return _peopleInGroup[3];
            }
        }


        private int _parkingSlotIndex
        {
            get
            {
                return _model.parkingSlot;
            }
        }

        public int Id
        {
            get
            {
                return _model.id;
            }
        }

        public bool IsVIP
        {
            get
            {
                return _model.isVIP;
            }
        }

        /// <summary>
        /// Must run before any other call, since almost every member reads _model. It collects Man
        /// children including inactive ones and hides the group. It then names every child but
        /// activates and randomizes only the first groupSize; with groupSize 2 and four children,
        /// indices 2 and 3 stay inactive.
        /// </summary>
        public virtual void Initialize(PeopleModel model)
        {
            goingToParking = false;
            _model = model;

            _peopleInGroup = GetComponentsInChildren<Man>(true);

            
            Hide();

            for (int i = 0; i < _peopleInGroup.Length; ++i)
            {
                Man man = _peopleInGroup[i];
                man.name = "Group_" + model.id + "_Person_" + i;

                if (i < model.groupSize)
                {
                    man.index = i;
                    man.gameObject.SetActive(true);
                    man.Initialize();
                    man.RandomizeVisuals();
                }
                else
                {
                    man.gameObject.SetActive(false);
                }
            }

            _eatingSounds.Stop();
        }

        public void Dispose()
        {
        }

        public bool IsParkingFinished()
        {
            return !goingToParking;
        }

        public void GoToMarketExit(Action onFinished = null)
        {
            var spawnPoint = _marketSystem.GetExitTransform().position;
            _model.targetPosition = spawnPoint;
            MoveToTargetPosition(onFinished);
        }

        #region Right now
        /// <summary>
        /// Kills the container's tweens first. It then walks to the car when the model has one, or
        /// off the map otherwise; either way the walk ends by hiding the group and setting
        /// hasArrivedToZone.
        /// </summary>
        public virtual void ExitMarket()
        {
            CancelPersonAnimation();

            hasArrivedToZone = false;
            if (_model.car != null)
            {
                WalkToCar();
            }
            else
            {
                WalkOutOfMap();
            }
        }

        /// <summary>
        /// Called once per member as each finishes. The loop checks only members below groupSize,
        /// so the completion action runs on the call in which all of them have finished. In a group
        /// of 3, the first two callbacks find an unfinished member and do nothing.
        /// </summary>
        void OnPersonFinishesPath(Man person, Action onAllHasFinished = null)
        {
            bool allHasFinished = true;
            for (int i = 0; i < _model.groupSize; i++)
            {
                if (!_peopleInGroup[i].HasFinishedPath)
                {
                    allHasFinished = false;
                    break;
                }
            }

            if (allHasFinished)
            {
                TargetReached = true;
                
                onAllHasFinished?.Invoke();
            }
        }

        void WalkOutOfMap()
        {
            OnWalkTaskStarted();

            for (int i = 0; i < _model.groupSize; i++)
            {
                var man = _peopleInGroup[i];
                man.WalkOutOfMap((person) => OnPersonFinishesPath(person, OnWalkOutOfMapFinished));
            }
        }

        /// <summary>
        /// The route depends on the model: underground parking takes precedence over the VIP car,
        /// and otherwise members walk to their parking slot.
        /// </summary>
        protected virtual void WalkToCar()
        {
            OnWalkTaskStarted();

            for (int i = 0; i < _model.groupSize; i++)
            {
                var man = _peopleInGroup[i];

                if (_model.IsCarParkedUnderground)
                {
                    man.WalkToCarInUndergroundParking((person) => OnPersonFinishesPath(person, OnWalkToCarFinished));
                }
                else if(_model.isVIP)
                {
                    man.WalkToVIPCar((person) => OnPersonFinishesPath(person, OnWalkToCarFinished));
                }
                else
                {
                    man.WalkToCarInParking(_parkingSlotIndex, (person) => OnPersonFinishesPath(person, OnWalkToCarFinished));
                }
            }
        }

        void OnWalkToCarFinished()
        {
            Hide();
            hasArrivedToZone = true;
        }

        void OnWalkOutOfMapFinished()
        {
            Hide();
            hasArrivedToZone = true;
        }

        #endregion

        public void Angry()
        {
            _angryFx.Play();
        }

        void OnGoToQueueSlotFinished()
        {
        }

        /// <summary>
        /// Walks from underground or slot parking to the market entry. On group arrival it clears
        /// goingToParking before invoking onFinished.
        /// </summary>
        public void GoToMarketSidewalk(Action onFinished = null)
        {
            OnWalkTaskStarted();

            for (int i = 0; i < _model.groupSize; i++)
            {
                var man = _peopleInGroup[i];

                if (_model.IsCarParkedUnderground)
                {
                    man.WalkFromUndergroundParkingToMarketEntry((person) => OnPersonFinishesPath(person, () => { goingToParking = false; onFinished?.Invoke(); }));
                }
                else
                {
                    man.WalkFromParkingToMarketEntry(_parkingSlotIndex, (person) => OnPersonFinishesPath(person, () => { goingToParking = false; onFinished?.Invoke(); }));
                }

            }
        }

        /// <summary>
        /// With no model, table or chairs, this skips the animation and finishes at once, so
        /// OnSitOnTable still fires. Otherwise each member jumps to the chair with the same index,
        /// starting 0.1 s after the previous member (member 2 at 0.2 s) and facing the chair's
        /// forward flattened to the horizontal. Members beyond the chair count do not move. The
        /// finish callback is appended, so it runs after the last jump ends.
        /// </summary>
        public void SitOnTable(Table table)
        {

            if (_model == null || table == null || table.chairs == null)
            {
                OnSitOnTableFinished();
                return;
            }

            Sequence seq = DOTween.Sequence();

           
            for (int i = 0; i < _model.groupSize && i < table.chairs.Length; i++)
            {
                var man = _peopleInGroup[i];

                
                var targetPoints = table.chairs[i].position;
                var lookAt = table.chairs[i].forward;
                



                var delay = 0.1f * i;

                lookAt.y = 0;
                seq.Insert(delay, man.Jump(targetPoints, lookAt));

            }

            seq.AppendCallback(OnSitOnTableFinished);

            seq.Play();
        }

        /// <summary>
        /// Uses the same chair assignment without animation; the table and its chairs must be
        /// non-null here.
        /// </summary>
        public void SitOnTableInstantly(Table table)
        {
            for (int i = 0; i < _model.groupSize && i < table.chairs.Length; i++)
            {
                var man = _peopleInGroup[i];

                var targetPoint = table.chairs[i].position;
                var lookAt = table.chairs[i].forward;

                man.Teleport(targetPoint,lookAt);
        
            }

            OnSitOnTableFinished();
        }

        void OnSitOnTableFinished()
        {
            TargetReached = true;
            PlayEatingSounds();
            OnSitOnTable?.Invoke();
        }

        /// <summary>
        /// Members jump to random follower points near the table entry, staggered by 0.1 s, and a
        /// 0.5 s pause then precedes OnLeaveTableFinished. With a null table, only the pause runs
        /// before the callback.
        /// </summary>
        public void LeaveTable(Table table)
        {
            Sequence seq = DOTween.Sequence();

            if (table != null)
            {

                for (int i = 0; i < _model.groupSize && i < table.chairs.Length; i++)
                {
                    var man = _peopleInGroup[i];

                    
                    var target = table.entryPoint.position;
                    var direction = (target - man.transform.position).normalized;
                    var lookAt = table.chairs[i].forward;

                    var delay = 0.1f * i;

                    target = Man.CalculateRandomPointForFollower(i, target);
                    lookAt.y = 0;
                    seq.Insert(delay, man.Jump(target, lookAt));

                }
            }

            seq.AppendInterval(0.5f);

            seq.AppendCallback(OnLeaveTableFinished);

            seq.Play();
          
        }

        void OnLeaveTableFinished()
        {
            StopEatingSounds();
            OnLeaveTable?.Invoke();
        }

        void OnWalkTaskStarted()
        {
        }

        public void GoFromBusToMarket(Action onFinished = null)
        {
            OnWalkTaskStarted();

            for (int i = 0; i < _model.groupSize; i++)
            {
                var man = _peopleInGroup[i];
                man.WalkFromBusStopToMarket((person) => OnPersonFinishesPath(person, () => { goingToParking = false; onFinished?.Invoke(); }));

            }
        }

        /// <summary>
        /// Stops members that are still walking. If the first member is within squared distance 0.1
        /// (about 0.32 units) of the target, it finishes at once; otherwise only that member's
        /// position is used to compute the path.
        /// </summary>
        public void MoveToTargetPosition(Action onFinished = null)
        {
            for (int i = 0; i < _model.groupSize; i++)
            {
                var man = _peopleInGroup[i];

                if (!man.HasFinishedPath)
                    man.StopWalking();
            }
                
            
            if (Vector3.SqrMagnitude(_peopleInGroup[0].transform.position - _model.targetPosition) < 0.1f)
            {
                TargetReached = true;
                onFinished?.Invoke();
            }
            else
            {
                TargetReached = false;
                var man = _peopleInGroup[0];
                man.CalculatePath(man.transform.position, _model.targetPosition, (path) => OnGroupPathCalculationCompleted(path, onFinished));
            }

        }

        /// <summary>
        /// Repeats the proximity test when the path arrives. If the group is still away from the
        /// target, every active member follows the same path, and TargetReached becomes true once
        /// all of them finish.
        /// </summary>
        void OnGroupPathCalculationCompleted(List<Vector3> path, Action onFinished = null)
        {
            TargetReached = false;
            if (Vector3.SqrMagnitude(_peopleInGroup[0].transform.position - _model.targetPosition) < 0.1f)
            {
                TargetReached = true;
                onFinished?.Invoke();
            }
            else
            {
                for (int i = 0; i < _model.groupSize; i++)
                {
                    var man = _peopleInGroup[i];
                    man.MoveThrough(path, (person) => OnPersonFinishesPath(person, () => { TargetReached = true; onFinished?.Invoke(); }));
                }

            }
        }

        /// <summary>
        /// Does nothing while the container is active, so a visible group is not moved. Otherwise
        /// it spawns at the underground start point or at the start point of the model's parking
        /// slot.
        /// </summary>
        public virtual void SpawnPerson()
        {
            if (_groupContainer.gameObject.activeSelf)
                return;

            if (_model.IsCarParkedUnderground)
            {
                SpawnAt(_marketSystem.parkingController.GetUndergroundStartManPosition());
            }
            else
            {
                SpawnAt(_marketSystem.parkingController.GetSlotStartManPosition(_model.parkingSlot));
            }

        }

        /// <summary>
        /// Resets each member's local position to zero, so the group starts stacked on the point;
        /// members at or above groupSize are deactivated.
        /// </summary>
        public void SpawnAt(Vector3 point)
        {
            _groupContainer.gameObject.SetActive(true);
            _groupContainer.position = point;

            for (int i = 0; i < _peopleInGroup.Length; ++i)
            {
                _peopleInGroup[i].transform.localPosition = Vector3.zero;
                _peopleInGroup[i].gameObject.SetActive(i < _model.groupSize);
            }
        }

        public void CancelPersonAnimation()
        {
            _groupContainer.DOKill(false);
        }
        public void Hide()
        {
            _groupContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Random.Range with integer bounds excludes the upper bound, so any chosen clip index is
        /// valid. _paySounds must not be empty.
        /// </summary>
        public void ShowPayInCheckoutFeedback(double amount)
        {
            _audio.PlayOneShot(_paySounds[UnityEngine.Random.Range(0, _paySounds.Length)]);
            _payFx.Play();
        }

        public void ShowGoToCheckoutAngry()
        {
            _angryOfWaitingFx.Play();
        }

        /// <summary>
        /// The distance from the container to the first waypoint plus every segment; the path must
        /// not be empty. A container at the origin with path (0,0,3), (4,0,3) gives 3 + 4 = 7.
        /// </summary>
        float CalculateTotalDistance(Vector3[] path)
        {
            float distance = Vector3.Distance(_groupContainer.transform.position, path[0]);

            for (int i = 0; i < path.Length - 1; ++i)
            {
                distance += Vector3.Distance(path[i], path[i + 1]);
            }

            return distance;
        }

        /// <summary>
        /// Stops each active member and places it at a follower point around the position. It then
        /// marks the target as reached without computing a path.
        /// </summary>
        public void TeleportToPosition(Vector3 position)
        {
            for (int i = 0; i < _model.groupSize; i++)
            {
                var man = _peopleInGroup[i];
                man.StopWalking();
                man.transform.position = Man.CalculateRandomPointForFollower(i, position);

            }

            position.y += 0.1f;


            TargetReached = true;
        }

        public Vector3 GetManWorldPosition()
        {
            return _peopleInGroup[0].transform.position;
        }

        /// <summary>
        /// Plays the eating sound for the shop type converted from the target zone's id. It plays
        /// nothing when the model has no target zone.
        /// </summary>
        void PlayEatingSounds()
        {
            if (_model.targetZone == null)
            {
                return;
            }

            var t = ShopUtils.ConvertToShopType(_model.targetZone.GetId());

            _eatingSounds.Play(t);

        }

        void StopEatingSounds()
        {
            _eatingSounds.Stop();
        }
    }
}
