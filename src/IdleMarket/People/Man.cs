/*
 * Drives one walking figure: a MonoBehaviour that takes path callbacks from a UnitWalkController,
 * switches between idle and walk animation clips, and randomizes its mesh, scale and speed.
 * Initialize must run before any walk, because it sets the path speed and passes this object and
 * its transform to the controller. A walk either uses pathfinding or a prebuilt list of points.
 * The Walk methods build that list from the current position plus a route from the market's
 * parking controller. A stored callback fires when the controller reports the path complete, and
 * the index field shifts follower paths by fixed offsets.
 */
using Zaltanix.UnitWalk;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
    public class Man : MonoBehaviour, IUnitWalkEvents
    {
        /// <summary>
        /// Follower slot read by MoveThrough to choose a path offset: 1, 2 and 3 each get their own
        /// offset, and any other value walks the path unchanged.
        /// </summary>
        [HideInInspector] public int index;

        [Header("References")]
        [SerializeField] private UnityEngine.Animation _animation;
        [SerializeField] private AnimationClip _idleClip;
        [SerializeField] private AnimationClip _walkClip;
        [SerializeField] private MeshFilter _meshFilter;
        [SerializeField] private UnitWalkController _walkController;

        [Header("Resources")]
        [SerializeField] private Mesh[] _visualMeshes;

        [Inject] private UnitWalkSystem _unitWalkSystem;
        [Inject] private MarketSystem _marketSystem;

        [Header("Parameters")]
        [SerializeField] private float _minMovementSpeed = 5f;
        [SerializeField] private float _maxMovementSpeed = 5.5f;
        [SerializeField] private Vector2 _minSize = Vector2.one;
        [SerializeField] private Vector2 _maxSize = Vector2.one;

        /// <summary>
        /// Callback for the current walk, set by MoveWithPathfinding and MoveThrough and invoked
        /// then cleared in OnPathCompleted, so it fires at most once per path.
        /// </summary>
        private Action<Man> _onPathFinished;

        public bool HasFinishedPath
        {
            get;
            private set;
        }
        public bool IsMoving
        {
            // The getter reads movement from the assigned clip, so it reports whatever the setter
            // last chose. The setter plays the chosen clip with StopAll, so the other clip is
            // stopped rather than left running.
            get => _animation.clip == _walkClip; set
            {
                if (value)
                {
                    _animation.clip = _walkClip;
                    _animation.Play(_walkClip.name, UnityEngine.PlayMode.StopAll);
                }
                else
                {
                    _animation.clip = _idleClip;
                    _animation.Play(_idleClip.name, UnityEngine.PlayMode.StopAll);
                }
            }
        }

        public void Initialize()
        {
            // Float Random.Range includes both ends, so the speed lies within [_minMovementSpeed,
            // _maxMovementSpeed].
            float desiredSpeed = UnityEngine.Random.Range(_minMovementSpeed, _maxMovementSpeed);

            _walkController.speedForPath = desiredSpeed;

            // Passes this object, which implements IUnitWalkEvents, together with the transform
            // the controller should move.
            _walkController.Initialize(_unitWalkSystem, transform, this, false);

            float animationSpeed = 1f;

            // This guard keeps the division below from dividing by zero when both speeds are
            // equal, in which case the animation stays at 1. Otherwise speed maps linearly onto
            // 0.8–1.2. For example, min 5, max 5.5 and speed 5.25 give t = 0.5 and an animation
            // speed of 1.0.
            if (_minMovementSpeed != _maxMovementSpeed)
            {
                animationSpeed = Mathf.Lerp(0.8f, 1.2f, (desiredSpeed - _minMovementSpeed) / (_maxMovementSpeed - _minMovementSpeed));
            }

            // Both clips get the same rate, so a faster walker also idles faster.
            _animation[_walkClip.name].speed = animationSpeed;
            _animation[_idleClip.name].speed = animationSpeed;
        }

        public void OnPathCompleted()
        {
            // The flags are set before the callback runs, so a handler that reads HasFinishedPath
            // or IsMoving sees the finished, idle state.
            HasFinishedPath = true;
            IsMoving = false;
            _onPathFinished?.Invoke(this);
            _onPathFinished = null;
        }

        public void OnSegmentCompleted(Vector3 newDirection)
        {
            // Zeroing y keeps the figure upright, so it turns only around the vertical axis.
            newDirection.y = 0;

            // Kills any running tween on the transform first, so consecutive segment turns don't
            // overlap.
            transform.DOKill();
            transform.DOLookAt(transform.position + newDirection, 0.2f);
        }

        public void RandomizeVisuals()
        {
            // Integer Random.Range excludes the upper bound, so every mesh can be picked. The
            // array needs at least one entry, or the indexing throws.
            int meshIndex = UnityEngine.Random.Range(0, _visualMeshes.Length);
            Mesh selectedMesh = _visualMeshes[meshIndex];

            _meshFilter.mesh = selectedMesh;

            transform.localScale = SelectRandomSize();
        }

        private Vector3 SelectRandomSize()
        {
            // x is reused for z, so the footprint stays square while height varies on its own. For
            // example, x 1.1 and y 0.9 give a scale of (1.1, 0.9, 1.1).
            float x = UnityEngine.Random.Range(_minSize.x, _maxSize.x);
            float y = UnityEngine.Random.Range(_minSize.y, _maxSize.y);

            Vector3 finalScale = new Vector3(
                x,
                y,
                x);

            return finalScale;
        }

        public void CalculatePath(Vector3 startPoint, Vector3 endPoint, Action<List<Vector3>> onPathCalculationFinished)
        {
            // Only forwards to the controller and leaves HasFinishedPath, IsMoving and the stored
            // callback as they are.
            _walkController.CalculatePath(startPoint, endPoint, onPathCalculationFinished);
        }

        public void MoveWithPathfinding(Vector3 startPoint, Vector3 endPoint, Action<Man> onFinished = null)
        {
            // The flags and callback are stored before the controller starts, so they are in place
            // for whatever completion follows.
            HasFinishedPath = false;
            IsMoving = true;
            _onPathFinished = onFinished;
            _walkController.MoveWithPathfinding(startPoint, endPoint);
        }

        public void StopWalking()
        {
            // Ends the walk by hand: the controller is stopped, then the figure is marked finished
            // and set to idle.
            _walkController.ForceStopWalk();
            HasFinishedPath = true;
            IsMoving = false;
        }

        public void WalkOutOfMap(Action<Man> onFinished = null)
        {
            // Each Walk method has the same shape: the current position first, then a route from
            // the parking controller, then MoveThrough, which applies the follower offset.
            List<Vector3> path = new List<Vector3>() { transform.position };
            path.AddRange(_marketSystem.parkingController.CreatePathFromMarketToOutOfMap());

            MoveThrough(path, onFinished);
        }

        public void WalkToCarInUndergroundParking(Action<Man> onFinished = null)
        {
            List<Vector3> path = new List<Vector3>() { transform.position };
            path.AddRange(_marketSystem.parkingController.CreatePathToMoveFromMarketToUndergroundParking());

            MoveThrough(path, onFinished);
        }

        public void WalkToCarInParking(int slotIndex, Action<Man> onFinished = null)
        {
            List<Vector3> path = new List<Vector3>() { transform.position };
            path.AddRange(_marketSystem.parkingController.CreatePathFromMarketToSlot(slotIndex));

            MoveThrough(path, onFinished);
        }

        public void WalkToVIPCar(Action<Man> onFinished = null)
        {
            List<Vector3> path = new List<Vector3>() { transform.position };
            path.AddRange(_marketSystem.parkingController.CreatePathFromMarketToVIPCar());

            MoveThrough(path, onFinished);
        }

        public void WalkFromParkingToMarketEntry(int slotIndex, Action<Man> onFinished = null)
        {
            List<Vector3> path = new List<Vector3>() { transform.position };
            path.AddRange(_marketSystem.parkingController.CreatePathFromSlotToMarket(slotIndex));

            MoveThrough(path, onFinished);
        }

        public void WalkFromUndergroundParkingToMarketEntry(Action<Man> onFinished = null)
        {
            List<Vector3> path = new List<Vector3>() { transform.position };
            path.AddRange(_marketSystem.parkingController.CreatePathToMoveFromUndergroundToMarket());

            MoveThrough(path, onFinished);
        }

        public void WalkFromBusStopToMarket(Action<Man> onFinished = null)
        {
            List<Vector3> path = new List<Vector3>() { transform.position };
            path.AddRange(_marketSystem.parkingController.CreatePathFromBusToMarket());

            MoveThrough(path, onFinished);
        }

        public void MoveThrough(List<Vector3> path, Action<Man> onFinished = null)
        {
            // Copies the list because AddRandomness writes into it, so the caller's path is left
            // untouched.
            List<Vector3> pathWithRandomness = new List<Vector3>(path);
            AddRandomness(pathWithRandomness, index);

            HasFinishedPath = false;
            IsMoving = true;
            _onPathFinished = onFinished;
            _walkController.MoveWithPath(pathWithRandomness);
        }

        public Sequence Jump(Vector3 point, Vector3 lookDirection)
        {
            // Target rotation is computed once, as Euler angles for DORotate.
            Vector3 rotationDestination = Quaternion.LookRotation(lookDirection).eulerAngles;

            // The returned sequence first stops the walk, then over 0.5 s jumps to the point
            // (height 1, one hop) while turning to face lookDirection. The caller can append to it
            // or wait on it.
            var jumpSequence = DOTween.Sequence();
            jumpSequence.AppendCallback(() => StopWalking());
            jumpSequence.Append(transform.DOJump(point, 1, 1, 0.5f));
            jumpSequence.Join(transform.DORotate(rotationDestination, 0.5f));

            return jumpSequence;
        }

        public void Teleport(Vector3 point)
        {
            // Walking is stopped before the position is set, leaving the figure idle at the new
            // point.
            StopWalking();
            transform.position = point;
        }

        public void Teleport(Vector3 point, Vector3 lookDirection)
        {
            StopWalking();
            transform.position = point;
            transform.rotation = Quaternion.LookRotation(lookDirection);
        }

        /// <summary>
        /// Shifts every point after the first by the follower's offset, then pins the first point
        /// to the current position so the walk starts where the figure stands. A path with fewer
        /// than two points is returned as it is, without that pinning.
        /// </summary>
        private List<Vector3> AddRandomness(List<Vector3> path, int index)
        {
            if (path.Count < 2)
                return path;

            switch (index)
            {
                case 1:
                    AddRandomnessForFirstFollower(path);
                    break;
                case 2:
                    AddRandomnessForSecondFollower(path);
                    break;
                case 3:
                    AddRandomnessForThirdFollower(path);
                    break;
            }

            path[0] = transform.position;

            return path;
        }

        /// <summary>
        /// Public form of the same offsets for a single point. IDs other than 1, 2 and 3 return the
        /// point unchanged.
        /// </summary>
        public static Vector3 CalculateRandomPointForFollower(int followerID, Vector3 point)
        {
            switch (followerID)
            {
                case 1:
                    point = CalculateRandomPointForFirstFollower(point);
                    break;
                case 2:
                    point = CalculateRandomPointForSecondFollower(point);
                    break;
                case 3:
                    point = CalculateRandomPointForThirdFollower(point);
                    break;
            }

            return point;
        }

        private static Vector3 CalculateRandomPointForFirstFollower(Vector3 point)
        {
            // GetRandom with equal bounds returns that bound, so this offset is always (+0.5, 0,
            // -0.5) on world axes, whichever way the figure walks.
            float random = GetRandom(0.5f, 0.5f);
            float x = random;
            float y = 0;
            float z = -random;

            Vector3 temp = new Vector3(x, y, z);

            point = point + temp;

            return point;
        }

        private static Vector3 CalculateRandomPointForSecondFollower(Vector3 point)
        {
            // The same fixed 0.5 as the first follower, mirrored on x, giving an offset of (-0.5,
            // 0, -0.5).
            float random = GetRandom(0.5f, 0.5f);
            float x = -random;
            float y = 0;
            float z = -random;

            Vector3 temp = new Vector3(x, y, z);

            point = point + temp;

            return point;
        }

        private static Vector3 CalculateRandomPointForThirdFollower(Vector3 point)
        {
            // Bounds of 1 give a fixed offset of (0, 0, -1), straight back along world z.
            float random = GetRandom(1f, 1f);
            float x = 0;
            float y = 0;
            float z = -random;

            Vector3 temp = new Vector3(x, y, z);

            point = point + temp;

            return point;
        }

        private static List<Vector3> AddRandomnessForFirstFollower(List<Vector3> path)
        {
            // Starts at 1 because AddRandomness overwrites the first point with the current
            // position afterwards.
            for (int i = 1; i < path.Count; i++)
            {
                path[i] = CalculateRandomPointForFirstFollower(path[i]);
            }

            return path;
        }

        private static List<Vector3> AddRandomnessForSecondFollower(List<Vector3> path)
        {
            for (int i = 1; i < path.Count; i++)
            {
                path[i] = CalculateRandomPointForSecondFollower(path[i]);
            }

            return path;
        }

        private static List<Vector3> AddRandomnessForThirdFollower(List<Vector3> path)
        {
            for (int i = 1; i < path.Count; i++)
            {
                path[i] = CalculateRandomPointForThirdFollower(path[i]);
            }

            return path;
        }

        private static float GetRandom(float minRange, float maxRange)
        {
            return UnityEngine.Random.Range(minRange, maxRange);
        }
    }
}
