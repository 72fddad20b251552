// Stand-in for Unity's job system (Unity.Jobs, UnityEngine.Jobs), written for this project: a job runs to the end
// on the calling thread when it is scheduled, so every JobHandle is already complete.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Jobs
{
    public struct JobHandle
    {
        public bool IsCompleted => true;
        public void Complete() { }
        public static void CompleteAll(ref JobHandle job0, ref JobHandle job1) { }
        public static void ScheduleBatchedJobs() { }
        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1) => default;
    }

    public interface IJob { void Execute(); }
    public interface IJobParallelFor { void Execute(int index); }

    public static class IJobExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob { jobData.Execute(); return default; }
        public static void Run<T>(this T jobData) where T : struct, IJob => jobData.Execute();
    }

    public static class IJobParallelForExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++) jobData.Execute(i);
            return default;
        }
        public static void Run<T>(this T jobData, int arrayLength) where T : struct, IJobParallelFor { for (int i = 0; i < arrayLength; i++) jobData.Execute(i); }
    }
}

namespace UnityEngine.Jobs
{
    using Unity.Jobs;

    public struct TransformAccess
    {
        private readonly Transform _t;
        internal TransformAccess(Transform t) { _t = t; }
        public Vector3 position { get => _t.position; set => _t.position = value; }
        public Quaternion rotation { get => _t.rotation; set => _t.rotation = value; }
        public Vector3 localPosition { get => _t.localPosition; set => _t.localPosition = value; }
        public Quaternion localRotation { get => _t.localRotation; set => _t.localRotation = value; }
        public Vector3 localScale { get => _t.localScale; set => _t.localScale = value; }
    }

    public struct TransformAccessArray : System.IDisposable
    {
        private List<Transform> _items;
        public TransformAccessArray(int capacity, int desiredJobCount = -1) { _items = new List<Transform>(capacity); }
        public TransformAccessArray(Transform[] transforms, int desiredJobCount = -1) { _items = new List<Transform>(transforms); }
        public int length => _items.Count;
        public int capacity { get => _items.Capacity; set => _items.Capacity = value; }
        public bool isCreated => _items != null;
        public Transform this[int index] { get => _items[index]; set => _items[index] = value; }
        public void Add(Transform transform) => _items.Add(transform);
        public void RemoveAtSwapBack(int index)
        {
            _items[index] = _items[_items.Count - 1];
            _items.RemoveAt(_items.Count - 1);
        }
        public void SetTransforms(Transform[] transforms) { _items.Clear(); _items.AddRange(transforms); }
        public void Dispose() => _items = null;
    }

    public interface IJobParallelForTransform { void Execute(int index, TransformAccess transform); }

    public static class IJobParallelForTransformExtensions
    {
        // Destroyed transforms are skipped, as the engine does.
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++)
                if (transforms[i] != null) jobData.Execute(i, new TransformAccess(transforms[i]));
            return default;
        }
    }
}
