using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Zaltanix.UnitWalk
{
    /// <summary>
    /// Walks one transform along a path of straight segments. The UnitWalkSystem job moves the transform
    /// through the current segment; ProcessEvents calls OnSegmentCompleted when it ends, and this unit then
    /// writes the next one. The unit joins the system's active list from its own Update, so a walk that
    /// starts inside ProcessEvents never changes the list that is being iterated.
    /// </summary>
    public class UnitWalkController : MonoBehaviour
    {
        public float speedForPath = 5f;
        public int jobHandle = -1;

        private UnitWalkSystem _system;
        private Transform _visual;
        private IUnitWalkEvents _listener;
        private readonly List<UnitWalkSegment> _path = new List<UnitWalkSegment>();
        private int _current;
        private bool _walking;
        private bool _inActiveList;
        private bool _pendingAdd;
        private readonly Queue<System.Action> _calculatedPaths = new Queue<System.Action>();

        public void Initialize(UnitWalkSystem system, Transform visual, IUnitWalkEvents listener, bool useCurves)
        {
            // A reused unit keeps its handle, so pooled people do not use up the system's segments.
            if (_system != system || _visual != visual)
            {
                jobHandle = system.AddNewUnit(visual);
            }

            _system = system;
            _visual = visual;
            _listener = listener;
        }

        /// <summary>
        /// The path is handed over on this unit's next Update, as an asynchronous path search would do, so
        /// a walk that ends inside a path callback is not changed under its caller.
        /// </summary>
        public void CalculatePath(Vector3 from, Vector3 to, System.Action<List<Vector3>> onDone)
        {
            List<Vector3> path = FindPath(from, to);
            _calculatedPaths.Enqueue(() => onDone(path));
        }

        public void MoveWithPathfinding(Vector3 from, Vector3 to, string fromKey = "", string toKey = "")
        {
            if (fromKey == "" || toKey == "")
            {
                MoveWithPath(FindPath(from, to));
                return;
            }

            UnitWalkModel cached = _system.GetFromCache(fromKey, toKey);
            if (cached == null)
            {
                cached = new UnitWalkModel();
                foreach (Vector3 point in FindPath(from, to))
                {
                    cached.Segments[cached.CurrentWriterSegment++].End = point;
                }
                _system.AddToCache(fromKey, toKey, cached);
            }

            var points = new List<Vector3>();
            for (int i = 0; i < cached.CurrentWriterSegment; i++)
            {
                points.Add(cached.Segments[i].End);
            }
            MoveWithPath(points);
        }

        public void MoveWithPath(List<Vector3> points)
        {
            _path.Clear();
            double time = _system.GetCurrentTime();
            for (int i = 1; i < points.Count || i == 1; i++)
            {
                // A single point still makes one empty segment, so the path completes on the next frame.
                Vector3 start = points[i - 1];
                Vector3 end = i < points.Count ? points[i] : start;
                var segment = new UnitWalkSegment
                {
                    inUse = 1,
                    Start = start,
                    End = end,
                    Displacement = end - start,
                    Direction = (end - start).normalized,
                    StartTime = time,
                    MaxTimeToReachEnd = (end - start).magnitude / speedForPath
                };
                segment.EndTime = time + segment.MaxTimeToReachEnd;
                time = segment.EndTime;
                _path.Add(segment);
            }

            _current = 0;
            _walking = true;
            _system.SetSegment(jobHandle, _path[0]);
            if (!_inActiveList)
            {
                _pendingAdd = true;
            }
            _listener.OnSegmentCompleted(_path[0].Direction);
        }

        public void OnSegmentCompleted()
        {
            if (!_walking || _system.GetSegment(jobHandle).EndTime >= _system.GetCurrentTime())
            {
                return;
            }

            _current++;
            if (_current < _path.Count)
            {
                _system.SetSegment(jobHandle, _path[_current]);
                _listener.OnSegmentCompleted(_path[_current].Direction);
                return;
            }

            UnitWalkSegment last = _path[_path.Count - 1];
            last.inUse = 0;
            _system.SetSegment(jobHandle, last);
            _visual.position = last.End;
            Stop();
            _listener.OnPathCompleted();
        }

        /// <summary>Stops where the unit stands; a path still waiting to be handed over is dropped.</summary>
        public void ForceStopWalk()
        {
            _calculatedPaths.Clear();
            UnitWalkSegment segment = _system.GetSegment(jobHandle);
            segment.inUse = 0;
            _system.SetSegment(jobHandle, segment);
            Stop();
        }

        private void Stop()
        {
            _walking = false;
            _pendingAdd = false;
            if (_inActiveList)
            {
                _inActiveList = false;
                _system.RemoveUnitActive(this);
            }
        }

        private void Update()
        {
            while (_calculatedPaths.Count > 0)
            {
                _calculatedPaths.Dequeue()();
            }

            if (_pendingAdd)
            {
                _pendingAdd = false;
                _inActiveList = true;
                _system.AddUnitActive(this);
            }
        }

        private static List<Vector3> FindPath(Vector3 from, Vector3 to)
        {
            ABPath path = ABPath.Construct(from, to, null);
            AstarPath.StartPath(path);
            path.BlockUntilCalculated();
            return new List<Vector3>(path.vectorPath);
        }
    }
}
