/*
 * Owns the native state for walking units. Each unit gets a handle equal to its transform's index,
 * and its segment is stored at that handle in a persistent NativeArray. Each frame, StartJob
 * advances the clock, copies the main-thread segment array into a second buffer and schedules
 * UnitWalkJob over it, and EndJob completes that job. ProcessEvents notifies active units whose
 * segment has ended. Initialize must run before the other calls, and Finish disposes the buffers.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.UI;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;
using Zenject;

namespace Zaltanix.UnitWalk
{
    public class UnitWalkSystem
    {
        private List<UnitWalkController> _activeUnits = new List<UnitWalkController>();
        private List<UnitWalkController> _unitsToRemove = new List<UnitWalkController>();

        /// <summary>
        /// The fixed capacity of both segment arrays and the transform array. A handle at or above
        /// it is out of range for the segment arrays.
        /// </summary>
        public const int MAX_SIMULATENOUS_PEOPLE = 2500;

        NativeArray<UnitWalkSegment> _segments;
        /// <summary>
        /// A copy used only by the job, so the main thread can keep writing _segments while the job
        /// reads this one.
        /// </summary>
        NativeArray<UnitWalkSegment> _segmentsNative;

        TransformAccessArray _transforms;

        private int _segmentAssignedCounter;

        private UnitWalkCache _unitWalkCache = new UnitWalkCache();

        /// <summary>
        /// Keyed by handle, so a second write to the same handle before StartJob replaces the
        /// first.
        /// </summary>
        private Dictionary<int, UnitWalkSegment> _pendentSegmentWrites = new Dictionary<int, UnitWalkSegment>();

        JobHandle _unitJobHandle;

        bool _initialized;

        public void Initialize(float startTime)
        {
            // Buffers are allocated only once. Later calls, such as the one after evolution, only
            // reset the clock.
            if(_initialized == false)
            { 
                _segments = new NativeArray<UnitWalkSegment>(MAX_SIMULATENOUS_PEOPLE, Allocator.Persistent, NativeArrayOptions.ClearMemory);
                _segmentsNative = new NativeArray<UnitWalkSegment>(MAX_SIMULATENOUS_PEOPLE, Allocator.Persistent, NativeArrayOptions.ClearMemory);
                // A desired job count of -1 leaves the split of work to Unity.
                _transforms = new TransformAccessArray(MAX_SIMULATENOUS_PEOPLE, -1);
                _initialized = true;

                _unitWalkCache.Initialize();
            }

            _currentTime = startTime;
        }

        public int AddNewUnit(Transform visual)
        {
            // The returned handle is this transform's index, counted from 0. The counter never
            // goes down, so handles are not reused.
            _transforms.Add(visual);
            _segmentAssignedCounter++;
            return _segmentAssignedCounter - 1;
        }

        public float GetCurrentTime()
        {
            return _currentTime;
        }

        public UnitWalkSegment GetSegment(int handle)
        {
            return _segments[handle];
        }

        public void SetSegment(int handle, UnitWalkSegment segment)
        {
            _segments[handle] = segment;
        }

        public void AddUnitActive(UnitWalkController unit) {
            _activeUnits.Add(unit);
        }

        /// <summary>
        /// This only queues the unit. It leaves the list in the next ProcessEvents, so
        /// OnSegmentCompleted can request removal without changing the list being iterated.
        /// </summary>
        public void RemoveUnitActive(UnitWalkController unit) {
            if(_activeUnits.Contains(unit)) {
                _unitsToRemove.Add(unit);
            }
        }

        public void ProcessEvents()
        {
            foreach(UnitWalkController unit in _activeUnits) {
                // Runs before StartJob, so it compares against the clock value set by the previous
                // StartJob.
                if(_segments[unit.jobHandle].EndTime < _currentTime)
                    unit.OnSegmentCompleted();
            }

            while (_unitsToRemove.Count > 0)
            {
                _activeUnits.Remove(_unitsToRemove[0]);
                _unitsToRemove.RemoveAt(0);
            }
        }

        private float _currentTime;

        public void StartJob(float deltaTime)
        {
            _currentTime += deltaTime;

            // Queued writes are applied before the copy, so the job sees them this frame.
            foreach(var segment in _pendentSegmentWrites)
            {
                _segments[segment.Key] = segment.Value;
            }

            _pendentSegmentWrites.Clear();

            // The job works on this snapshot, so a SetSegment call made while the job runs reaches
            // the job only next frame.
            _segments.CopyTo(_segmentsNative);

            var job = new UnitWalkJob()
            {
                segments = _segmentsNative,
                time = _currentTime
            };

            // Execute runs once per added transform, with the index matching that unit's handle.
            _unitJobHandle = job.Schedule(_transforms);
        }

        public void EndJob()
        {
            _unitJobHandle.Complete();
        }

        public void Finish()
        {
            _segments.Dispose();
            _segmentsNative.Dispose();
            _transforms.Dispose();
        }

        public void Reset()
        {
            // Every active unit is stopped before the lists are replaced, including units still
            // queued for removal.
            for(int i = 0; i < _activeUnits.Count; i++)
            {
                _activeUnits[i].ForceStopWalk();
            }

            _activeUnits = new List<UnitWalkController>();
            _unitsToRemove = new List<UnitWalkController>();
        }

        public UnitWalkModel GetFromCache(string from, string to)
        {
            return _unitWalkCache.GetFromCache(from, to);
        }

        public void AddToCache(string from, string to, UnitWalkModel model)
        {
            _unitWalkCache.AddToCache(from, to, model);
        }
    }
}
