// Stand-in for Unity's built-in components and assets (Camera, Animator, Animation, AudioSource, ParticleSystem,
// renderers, colliders, Material, Texture, Sprite, Mesh, Canvas, CanvasGroup ...), written for this project.
// They keep the state that the code sets and reads; nothing is drawn or heard.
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
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;

        // The first enabled camera tagged "MainCamera".
        public static Camera main => EngineLoop.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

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

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float dopplerLevel { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float time => _playing ? Time.time - _startTime : 0f;
        public bool isPlaying => _playing && (loop || clip == null || Time.time - _startTime < clip.length);
        public void Play() { _playing = true; _startTime = Time.time; }
        public void Stop() => _playing = false;
        public void Pause() => _playing = false;
        public void UnPause() => _playing = true;
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] private Dictionary<string, AnimationState> _states;
        [NonSerialized] private AnimationState _playing;
        [NonSerialized] private float _startTime;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] => States.TryGetValue(name, out AnimationState s) ? s : null;
        public bool isPlaying => _playing != null && (_playing.wrapMode == WrapMode.Loop || _playing.clip == null
            || (Time.time - _startTime) * Math.Abs(_playing.speed) < _playing.clip.length);

        private Dictionary<string, AnimationState> States
        {
            get
            {
                _states ??= new Dictionary<string, AnimationState>();
                if (clip != null && !_states.ContainsKey(clip.name)) AddClip(clip, clip.name);
                return _states;
            }
        }

        public void AddClip(AnimationClip c, string newName) => (_states ??= new Dictionary<string, AnimationState>())[newName] = new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode };
        public int GetClipCount() => States.Count;
        public bool IsPlaying(string name) => isPlaying && _playing.name == name;
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            if (!States.TryGetValue(animation, out AnimationState s)) return false;
            _playing = s;
            _startTime = Time.time;
            return true;
        }
        public void Stop() => _playing = null;
        public void Stop(string name) { if (_playing?.name == name) _playing = null; }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal int _hash;
        internal float _time;
        public float normalizedTime => _time;
        public bool IsName(string name) => Animator.StringToHash(name) == _hash;
        public int shortNameHash => _hash;
    }

    // Keeps parameters and the last state played; no state machine runs.
    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<int, object> _params;
        [NonSerialized] private int _state;
        [NonSerialized] private float _stateTime;
        private Dictionary<int, object> Params => _params ??= new Dictionary<int, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        public static int StringToHash(string name) => name == null ? 0 : name.Aggregate(17, (h, c) => unchecked(h * 31 + c));
        public void SetBool(string name, bool value) => Params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => Params[id] = value;
        public bool GetBool(string name) => Params.TryGetValue(StringToHash(name), out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => Params[StringToHash(name)] = value;
        public float GetFloat(string name) => Params.TryGetValue(StringToHash(name), out object v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => Params[StringToHash(name)] = value;
        public int GetInteger(string name) => Params.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0;
        public void SetTrigger(string name) => Params[StringToHash(name)] = true;
        public void SetTrigger(int id) => Params[id] = true;
        public void ResetTrigger(string name) => Params.Remove(StringToHash(name));
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { _state = StringToHash(stateName); _stateTime = normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _hash = _state, _time = _stateTime };
        public void Rebind() { _params = null; _state = 0; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;
        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p._playing = true; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p._playing = false; }
        public void Pause() => Stop();
        public void Clear() { }
        public void Emit(int count) { }
        private IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        [NonSerialized] private Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; _props = new Dictionary<string, object>(source._props); name = source.name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public bool HasProperty(string name) => _props.ContainsKey(name);
        public void SetFloat(string name, float value) => _props[name] = value;
        public float GetFloat(string name) => _props.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => _props[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => _props[name] = value;
        public Color GetColor(string name) => _props.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        public void SetTexture(string name, Texture value) => _props[name] = value;
        public Texture GetTexture(string name) => _props.TryGetValue(name, out object v) ? v as Texture : null;
        public void SetVector(string name, Vector4 value) => _props[name] = value;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;
        public Mesh sharedMesh { get => _mesh; set => _mesh = value; }
        // As in Unity, reading `mesh` gives this filter its own copy of a shared mesh.
        public Mesh mesh
        {
            get
            {
                if (_mesh != null && !_meshOwned) { _mesh = Object.Instantiate(_mesh); _meshOwned = true; }
                return _mesh;
            }
            set { _mesh = value; _meshOwned = true; }
        }
        [NonSerialized] private bool _meshOwned;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine
{
    public enum MotionVectorGenerationMode { Camera, Object, ForceNoMotion }

    public class Renderer : Component
    {
        [NonSerialized] private bool _materialOwned;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
        public Material[] sharedMaterials { get; set; } = new Material[0];
        // As in Unity, reading `material(s)` gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                if (!_materialOwned) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray(); _materialOwned = true; }
                return sharedMaterials;
            }
            set { sharedMaterials = value; _materialOwned = true; }
        }
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
        public bool receiveShadows { get; set; } = true;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
        public int sortingOrder { get; set; }
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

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
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public Canvas rootCanvas => GetComponentsInParent<Canvas>().LastOrDefault() ?? this;
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => name == "Default" ? 0 : name == "UI" ? 5 : -1;
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }
}
