// Stand-in for Unity's Unity.Collections (NativeArray and its attributes), written for this project: a NativeArray
// is a view on a managed array; copies of the struct share it, as in Unity.
using System;

namespace Unity.Collections
{
    public enum Allocator { Persistent = 4 }
    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)] public sealed class ReadOnlyAttribute : Attribute { }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] _items;
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) { _items = new T[length]; }
        public T this[int index] { get => _items[index]; set => _items[index] = value; }
        public void CopyTo(NativeArray<T> array) => Array.Copy(_items, array._items, _items.Length);
        public void Dispose() => _items = null;
    }
}
