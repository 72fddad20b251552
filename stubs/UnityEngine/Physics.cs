// Stand-in for Unity's ray casts (UnityEngine: Ray, RaycastHit, Physics.Raycast, Camera.ScreenPointToRay), written
// for this project: a ray hits the nearest enabled, active BoxCollider or SphereCollider (tested in the collider's
// local space); other colliders count as a unit box around their transform. Triggers: before Update, each frame,
// a trigger collider and another collider whose world bounds overlap, one of them with a Rigidbody, get
// OnTriggerEnter / OnTriggerExit (the message goes to both objects, with the other collider).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Ray casts go through every enabled collider from EngineLoop. The ray is mapped into the
    /// collider's local space for a slab or sphere test, and the local hit is turned back into a
    /// world distance. Triggers compare this frame's overlapping pairs with the stored set to send
    /// enter and exit messages.
    /// </summary>
    public struct Ray
    {
        private Vector3 _direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + _direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in EngineLoop.FindObjects(typeof(Collider)).Cast<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float? d = Hit(c, ray);
                if (d != null && d.Value <= best)
                {
                    best = d.Value;
                    hitInfo = new RaycastHit { collider = c, distance = d.Value, point = ray.GetPoint(d.Value) };
                }
            }
            return hitInfo.collider != null;
        }

        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void SimulateTriggers()
        {
            Collider[] all = EngineLoop.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all)
                    if (other != trigger && (trigger.GetComponentInParent<Rigidbody>() != null || other.GetComponentInParent<Rigidbody>() != null)
                        && Overlap(trigger.bounds, other.bounds))
                        now.Add((trigger, other));
            // Only enter and exit are sent, while Unity also sends OnTriggerStay while the
            // colliders keep overlapping.
            foreach (var pair in now.Where(p => !_touching.Contains(p)).ToList()) Message(pair, "OnTriggerEnter");
            foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList()) Message(pair, "OnTriggerExit");
            _touching.Clear();
            _touching.UnionWith(now);
        }

        private static void Message((Collider trigger, Collider other) pair, string name)
        {
            foreach (MonoBehaviour mb in pair.trigger.GetComponents<MonoBehaviour>()) if (pair.other) EngineLoop.Send(mb, name, pair.other);
            foreach (MonoBehaviour mb in pair.other.GetComponents<MonoBehaviour>()) if (pair.trigger) EngineLoop.Send(mb, name, pair.trigger);
        }

        private static bool Overlap(Bounds a, Bounds b)
            => a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        // Distance along the ray to the collider, or null.
        private static float? Hit(Collider c, Ray ray)
        {
            Transform t = c.transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            float? local;
            if (c is SphereCollider s) local = SphereHit(o - s.center, d, s.radius);
            else
            {
                Vector3 center = c is BoxCollider b ? b.center : Vector3.zero, size = c is BoxCollider b2 ? b2.size : Vector3.one;
                local = BoxHit(o - center, d, size * 0.5f);
            }
            if (local == null) return null;
            return Vector3.Distance(ray.origin, t.TransformPoint(o + d * local.Value));
        }

        private static float? BoxHit(Vector3 o, Vector3 d, Vector3 half)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half[i] || o[i] > half[i]) return null;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return null;
            }
            // A ray whose origin lies inside the box returns 0 and counts as a hit, as SphereHit
            // does for spheres; Unity's Raycast does not report colliders that contain the origin.
            return tmin;
        }

        private static float? SphereHit(Vector3 o, Vector3 d, float r)
        {
            float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(o, d), cc = Vector3.Dot(o, o) - r * r, disc = b * b - 4 * a * cc;
            if (disc < 0) return null;
            float sq = (float)Math.Sqrt(disc), t0 = (-b - sq) / (2 * a), t1 = (-b + sq) / (2 * a);
            return t1 < 0 ? (float?)null : Math.Max(t0, 0);
        }
    }

    public partial class Camera
    {
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float vx = pos.x / Screen.width * 2 - 1, vy = pos.y / Screen.height * 2 - 1;
            if (orthographic)
                return new Ray(transform.position + transform.rotation * new Vector3(vx * orthographicSize * aspect, vy * orthographicSize, 0), transform.forward);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            // The ray starts at the camera position, not on the near plane as in Unity.
            // Screen.width and Screen.height are used in place of the camera's pixel rect.
            return new Ray(transform.position, transform.rotation * new Vector3(vx * t * aspect, vy * t, 1));
        }
    }
}
