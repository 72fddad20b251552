// Stand-in for Unity's Unity.Collections (NativeArray and its attributes), written for this project: a NativeArray
// is a view on a managed array; copies of the struct share it, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }
    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)] public sealed class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)] public sealed class WriteOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class DeallocateOnJobCompletionAttribute : Attribute { }

    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        private T[] _items;
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) { _items = new T[length]; }
        public NativeArray(T[] array, Allocator allocator) { _items = (T[])array.Clone(); }
        public NativeArray(NativeArray<T> array, Allocator allocator) { _items = (T[])array._items.Clone(); }
        public int Length => _items.Length;
        public bool IsCreated => _items != null;
        public T this[int index] { get => _items[index]; set => _items[index] = value; }
        public void CopyTo(NativeArray<T> array) => Array.Copy(_items, array._items, _items.Length);
        public void CopyTo(T[] array) => Array.Copy(_items, array, _items.Length);
        public void CopyFrom(T[] array) => Array.Copy(array, _items, _items.Length);
        public void CopyFrom(NativeArray<T> array) => Array.Copy(array._items, _items, _items.Length);
        public T[] ToArray() => (T[])_items.Clone();
        public void Dispose() => _items = null;
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}
