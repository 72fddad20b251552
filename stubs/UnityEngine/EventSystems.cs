// Stand-in for Unity's UnityEngine.EventSystems and pointer input, written for this project.
// Stand-in only: EngineLoop.Tap(gameObject) is a click on that object, for the host or a test. It sets the pointer
// (Input.mousePosition: the object's point seen by Camera.main, if any) and the left button pressed and released
// for the next frame (Input.GetMouseButtonDown/Up), then, if the object is active and no CanvasGroup above it
// blocks raycasts, sends at once IPointerDownHandler, IPointerUpHandler and IPointerClickHandler (each to the
// first handler from the object upwards, as the EventSystem does; Button.onClick runs through this when the
// button is interactable) and, for a world object (no RectTransform), the OnMouseDown and OnMouseUpAsButton
// messages. EventSystem.IsPointerOverGameObject() is true while a tapped object is a UI object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem?.currentInputModule; }
        public BaseInputModule currentInputModule { get; }
        public GameObject selectedObject { get; set; }
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public Camera pressEventCamera { get; set; }
        public Camera enterEventCamera { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        public virtual void Process() { }
    }
    public abstract class PointerInputModule : BaseInputModule { }
    public class StandaloneInputModule : PointerInputModule { }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();
        public static EventSystem current { get; set; }
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();
        public GameObject currentSelectedGameObject { get; private set; }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => EngineLoop.PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => EngineLoop.PointerOverUI;

        protected virtual void OnEnable()
        {
            _systems.Add(this);
            if (current == null) current = this;
        }
        protected virtual void OnDisable()
        {
            _systems.Remove(this);
            if (current == this) current = _systems.FirstOrDefault();
        }
        protected virtual void Update() => currentInputModule?.Process();
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler => (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler => (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler => (h, d) => h.OnEndDrag((PointerEventData)d);

        private static IEnumerable<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
            => go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            T[] handlers = target == null || !target.activeInHierarchy ? new T[0] : Handlers<T>(target).ToArray();
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Length > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root?.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(root);
            if (target != null) Execute(target, eventData, callbackFunction);
            return target;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.EventSystems;

    public static partial class EngineLoop
    {
        private static GameObject _tapped;
        private static int _tappedFrame = -1;
        internal static bool PointerOverUI => _tapped != null && _tapped.transform is RectTransform && Time.frameCount <= _tappedFrame;

        // Stand-in only: a click on `target` (see the top of this file). Returns false when nothing could be hit.
        public static bool Tap(GameObject target)
        {
            Camera cam = Camera.main;
            Collider col = target.GetComponentInChildren<Collider>();
            Vector3 point = col is BoxCollider box ? box.transform.TransformPoint(box.center)
                : col is SphereCollider sph ? sph.transform.TransformPoint(sph.center) : target.transform.position;
            bool ui = target.transform is RectTransform;
            Input.mousePosition = ui || cam == null ? point : cam.WorldToScreenPoint(point);
            Input._downFrame = Time.frameCount + 1;
            if (!target.activeInHierarchy || ui && BlockedByCanvasGroup(target.transform)) return false;

            _tapped = target;
            _tappedFrame = Time.frameCount + 1;
            Input._tapping = true;
            try
            {
                var data = new PointerEventData(EventSystem.current)
                {
                    button = PointerEventData.InputButton.Left,
                    position = Input.mousePosition,
                    pressPosition = Input.mousePosition,
                    clickCount = 1,
                    clickTime = Time.unscaledTime,
                    pointerEnter = target,
                    rawPointerPress = target,
                    pressEventCamera = ui ? null : cam,
                    enterEventCamera = ui ? null : cam,
                };
                data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                    ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
                if (!ui)
                {
                    foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled)) Send(mb, "OnMouseDown");
                    foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled)) Send(mb, "OnMouseUpAsButton");
                }
            }
            finally
            {
                Input._tapping = false;
            }
            return true;
        }

        private static bool BlockedByCanvasGroup(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.blocksRaycasts) return true;
                    if (g.enabled && g.ignoreParentGroups) return false;
                }
            return false;
        }
    }
}
