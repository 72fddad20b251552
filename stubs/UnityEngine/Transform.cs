// Stand-in for Unity's UnityEngine.Transform and RectTransform, written for this project: a real hierarchy with
// local/world position, rotation and scale, sibling order, Find by path, and activation changes on re-parenting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        [NonSerialized] internal Vector3 _localPosition;
        [NonSerialized] internal Quaternion _localRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, unlike Unity, where SetSiblingIndex
            // on a root also reorders it among the scene's root objects.
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t._parent) if (t == p) return true;
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            int scene = root.gameObject._sceneHandle;
            EngineLoop.ChangeHierarchy(gameObject, () =>
            {
                _parent?._children.Remove(this);
                _parent = p;
                p?._children.Add(this);
                if (p == null) gameObject._sceneHandle = scene;
            });
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
            }
        }

        // Find a descendant by name or by a "a/b/c" path of child names.
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                cur = cur._children.FirstOrDefault(c => c.gameObject._name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach (Transform c in _children.ToArray())
                foreach (Transform t in c.Subtree()) yield return t;
        }

        // Used when a GameObject gets a RectTransform in place of its plain Transform.
        internal void ReplaceWith(Transform t)
        {
            t._gameObject = _gameObject;
            t._parent = _parent; t._children = _children;
            t._localPosition = _localPosition; t._localRotation = _localRotation; t._localScale = _localScale;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = t;
            foreach (Transform c in _children) c._parent = t;
            _gameObject._components[0] = t;
            _destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// Here anchoredPosition is just the local x and y, which agrees with Unity only when the
        /// anchors sit at the parent's pivot; Unity measures it from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The size is sizeDelta alone, with anchors and parent size ignored; in Unity sizeDelta
        /// adds to the span between the anchors, so the two agree only when the anchors coincide.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        // No screen: a screen point maps to the rectangle's local space as if the canvas covered the screen 1:1.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true; Unity casts a ray through the
            // camera and returns false when it misses the rectangle's plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
