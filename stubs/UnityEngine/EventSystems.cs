// Stand-in for Unity's UnityEngine.EventSystems and pointer input, written for this project.
// Stand-in only: EngineLoop.Tap(gameObject) is a click on that object, for the host or a test. It sets the pointer
// (Input.mousePosition: the object's point seen by Camera.main, if any) and, if the object is active and no
// CanvasGroup above it blocks raycasts, sends at once IPointerDownHandler and IPointerClickHandler (each to the
// first handler from the object upwards, as the EventSystem does; Button.onClick runs through this when the
// button is interactable) and, for a world object (no RectTransform), the OnMouseDown and OnMouseUpAsButton
// messages to the object that holds its collider (the object or its first child with one; none without).
// A tap that no pointer handler took also reads as the left button pressed and released during the next frame
// (Input.GetMouseButtonDown/Up), for code that polls the mouse (a world tap); a UI tap is used up by its handler.
// EventSystem.IsPointerOverGameObject() is true while a tapped object is a UI object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
        public GameObject pointerEnter { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();
        public static EventSystem current { get; set; }
        public bool IsPointerOverGameObject() => EngineLoop.PointerOverUI;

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
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);

        private static IEnumerable<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
            => go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);

        // Sends the event to the first object, from root upwards, that handles it; returns that object.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root.transform; t != null; t = t.parent)
            {
                T[] handlers = Handlers<T>(t.gameObject).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers)
                {
                    try { callbackFunction(h, eventData); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return t.gameObject;
            }
            return null;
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
            if (!target.activeInHierarchy || ui && BlockedByCanvasGroup(target.transform))
            {
                Input._downFrame = Time.frameCount + 1;
                return false;
            }

            _tapped = target;
            _tappedFrame = Time.frameCount + 1;
            Input._tapping = true;
            try
            {
                var data = new PointerEventData
                {
                    button = PointerEventData.InputButton.Left,
                    position = Input.mousePosition,
                    pointerEnter = target,
                    pressEventCamera = ui ? null : cam,
                };
                GameObject down = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
                GameObject click = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
                if (down == null && click == null) Input._downFrame = Time.frameCount + 1;
                if (!ui && col != null && col.enabled && col.gameObject.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in col.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled)) Send(mb, "OnMouseDown");
                    foreach (MonoBehaviour mb in col.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled)) Send(mb, "OnMouseUpAsButton");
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
