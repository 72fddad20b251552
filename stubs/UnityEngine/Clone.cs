// Stand-in for Unity's Object.Instantiate, written for this project: clones a GameObject hierarchy with its
// components. Fields are copied as Unity serializes them (public or [SerializeField], not [NonSerialized]; every
// field of the engine stand-in's own types), deep for arrays, lists and [Serializable] classes; references to
// objects inside the cloned hierarchy point at their clones. FillSerialized gives a new component's serialized
// fields the empty values that the serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        /// <summary>
        /// Clone copies a GameObject hierarchy in two passes: CloneTree builds every new object and
        /// component depth-first and records each source object's copy in map, and only then does
        /// CopyFields fill the copied components, so that a reference to anything inside the
        /// hierarchy, wherever it appears, can be pointed at its copy through map. The finished
        /// root is then placed in a scene and, when one is given, under the parent. The call
        /// returns the copy of the object passed in, which is the matching component when a
        /// component was passed.
        /// </summary>
        private static readonly object Skip = new object();
        private static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original is Component oc ? oc.gameObject : original as GameObject;
            if (srcRoot == null)
            {
                // An Object that is neither a GameObject nor a component is copied member by
                // member here, so its lists and arrays stay shared with the original, unlike
                // Unity, which copies such an object through its serializer.
                var copy = (Object)MemberwiseCloneMethod.Invoke(original, null);
                copy._id = Object.NextId();
                copy._name = original._name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(srcRoot.transform, map, true);
            root._name = srcRoot._name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields(pair.Key, pair.Value, map, 0);

            Transform rt = root.transform;
            if (parent == null)
            {
                rt._localPosition = srcRoot.transform.position;
                rt._localRotation = srcRoot.transform.rotation;
            }
            ChangeHierarchy(root, () =>
            {
                root._isAsset = false;
                root._sceneHandle = parent != null ? parent.root.gameObject._sceneHandle : SceneManagement.SceneManager.CurrentHandle;
                if (parent == null) return;
                rt._parent = parent;
                parent._children.Add(rt);
            });
            return map[original];
        }

        private static GameObject CloneTree(Transform src, Dictionary<Object, Object> map, bool isRoot)
        {
            var go = new GameObject(src.gameObject._name, isRoot);
            go._activeSelf = src.gameObject._activeSelf;
            go.tag = src.gameObject.tag;
            go.layer = src.gameObject.layer;
            map[src.gameObject] = go;
            if (src is RectTransform) go.transform.ReplaceWith(new RectTransform());
            Transform t = go.transform;
            t._localPosition = src._localPosition;
            t._localRotation = src._localRotation;
            t._localScale = src._localScale;
            map[src] = t;
            foreach (Component c in src.gameObject._components.Skip(1).Where(c => !c._destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                if (copy is Behaviour b)
                {
                    b._enabled = ((Behaviour)c)._enabled;
                    _behaviours.Add(b);
                }
                map[c] = copy;
            }
            foreach (Transform child in src._children)
            {
                GameObject cg = CloneTree(child, map, false);
                cg.transform._parent = t;
                t._children.Add(cg.transform);
            }
            return go;
        }

        private static bool Serialized(FieldInfo f, bool engine) => !f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        // What the serializer does for a new component: serialized strings, arrays, lists and [Serializable]
        // classes (UnityEvents among them) that the constructor left null get an empty value.
        internal static void FillSerialized(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, false) || f.GetValue(target) != null || depth > 10) continue;
                    Type ft = f.FieldType;
                    object v = ft == typeof(string) ? ""
                        : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
                        : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(ft)
                        : ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
                            && !typeof(Delegate).IsAssignableFrom(ft) ? Activator.CreateInstance(ft, true) : null;
                    if (v == null) continue;
                    if (!(v is string || v is IEnumerable)) FillSerialized(v, depth + 1);
                    f.SetValue(target, v);
                }
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, engine)) continue;
                    object v = CopyValue(f.GetValue(src), map, depth, engine);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool engine)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object r) ? r : o;
                case string _: return v;
                case ValueType _: return v;
                case Delegate _: return Skip;
            }
            if (depth > 10) return Skip;
            Type type = v.GetType();
            if (v is Array a)
            {
                Array na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1, engine);
                    na.SetValue(e == Skip ? null : e, i);
                }
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    object ne = CopyValue(e, map, depth + 1, engine);
                    nl.Add(ne == Skip ? null : ne);
                }
                return nl;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                object n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Skip;
        }
    }
}
