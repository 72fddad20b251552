// Stand-in for Unity's job system (Unity.Jobs, UnityEngine.Jobs), written for this project: a job runs to the end
// on the calling thread when it is scheduled, so every JobHandle is already complete.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Jobs
{
    public struct JobHandle
    {
        public void Complete() { }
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
    }

    public struct TransformAccessArray : System.IDisposable
    {
        private List<Transform> _items;
        public TransformAccessArray(int capacity, int desiredJobCount = -1) { _items = new List<Transform>(capacity); }
        public int length => _items.Count;
        public Transform this[int index] { get => _items[index]; set => _items[index] = value; }
        public void Add(Transform transform) => _items.Add(transform);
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
