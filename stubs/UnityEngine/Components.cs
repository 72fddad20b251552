// Stand-in for Unity's built-in components and assets (Camera, Animator, Animation, AudioSource, ParticleSystem,
// renderers, colliders, Material, Texture, Sprite, Mesh, Canvas, CanvasGroup ...), written for this project.
// They keep the state that the code sets and reads; nothing is drawn, heard or animated (the Animator only raises
// the clips' animation events that the host gives it).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = (float)Screen.width / Screen.height;

        // The first enabled camera tagged "MainCamera".
        public static Camera main => EngineLoop.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic) return new Vector3(l.x / (2 * orthographicSize * aspect) + 0.5f, l.y / (2 * orthographicSize) + 0.5f, l.z);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(l.x / (l.z * t * aspect) * 0.5f + 0.5f, l.y / (l.z * t) * 0.5f + 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip c)
        {
            clip = c;
            isPlaying = true;
        }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float speed { get; set; } = 1f;
    }

    // Keeps a state for each clip name asked for (the clips are set in the editor, which this stand-in has not)
    // and the name played last.
    public class Animation : Behaviour
    {
        [NonSerialized] private Dictionary<string, AnimationState> _states;
        public AnimationClip clip { get; set; }
        public string playing { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                _states ??= new Dictionary<string, AnimationState>();
                return _states.TryGetValue(name, out AnimationState s) ? s : _states[name] = new AnimationState();
            }
        }
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            playing = animation;
            return true;
        }
    }

    // Keeps its bool parameters. The clips' animation events (assets here) are given by the host with AddEvent:
    // when a bool turns to the given value, the clip that the transition plays sends `function` to the
    // object's behaviours `length` seconds later, as Unity does; Play(state, layer, t) jumps past pending events.
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly List<(string parameter, bool value, float length, string function)> _events = new List<(string, bool, float, string)>();
        [NonSerialized] private readonly List<(float at, string function)> _pending = new List<(float, string)>();

        // Stand-in only: an animation event of the clip played when `parameter` turns to `value`.
        public void AddEvent(string parameter, bool value, float length, string function) => _events.Add((parameter, value, length, function));
        public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value)
        {
            if (_bools.TryGetValue(name, out bool old) && old == value) return;
            _bools[name] = value;
            foreach (var e in _events.Where(e => e.parameter == name && e.value == value)) _pending.Add((Time.time + e.length, e.function));
        }
        public void SetTrigger(string name) { }
        public void Play(string stateName, int layer, float normalizedTime) => _pending.Clear();

        private void Update()
        {
            foreach (var p in _pending.Where(p => p.at <= Time.time).ToList())
            {
                _pending.Remove(p);
                foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) EngineLoop.Send(b, p.function);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        [NonSerialized] private Dictionary<string, object> _props = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => _props[name] = value;
        public float GetFloat(string name) => _props.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetTexture(string name, Texture value) => _props[name] = value;
    }

    public class Sprite : Object { }
    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
    public enum LightProbeUsage { Off, BlendProbes }
    public enum ReflectionProbeUsage { Off, BlendProbes }
}

namespace UnityEngine
{
    public enum MotionVectorGenerationMode { Camera, Object, ForceNoMotion }

    public class Renderer : Component
    {
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
        public bool receiveShadows { get; set; } = true;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        // World-space box around the collider (a unit box for the kinds that keep no shape here).
        public virtual Bounds bounds => Box(Vector3.zero, Vector3.one);
        protected Bounds Box(Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f, min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => Box(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => Box(center, Vector3.one * radius * 2);
    }

    // Only marks an object as moved by physics, which a trigger needs on one side.
    public class Rigidbody : Component { }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
