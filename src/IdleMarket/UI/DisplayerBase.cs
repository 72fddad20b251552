using UnityEngine;
using Zaltanix.Frameworks.Assertion.Systems;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// Base for views showing one T; subclasses override the protected hooks.
    /// </summary>
    public abstract class DisplayerBase<T> : MonoBehaviour
    {
        [Zenject.InjectOptional] protected IAssertionSystem Assert;
        public T model { get; private set; }
        public bool isSubscribedToEvents { get; private set; }

        public void Initialize()
        {
            InitializeInternal();
            SubscribeToEvents();
        }

        /// <summary>
        /// Call if need to subscribe again events,
        /// useful when need to change contexto for examples
        /// </summary>
        public void SubscribeToEvents()
        {
            // Unsubscribing first keeps repeated calls from registering handlers twice.
            if (isSubscribedToEvents)
            {
                UnSubscribeToEvents();
            }

            SubscribeToEventsInternal();
            isSubscribedToEvents = true;
        }

        /// <summary>
        /// Call if need to unsubscribe to events,
        /// useful when we don't want show info, for change contexts
        /// </summary>
        public void UnSubscribeToEvents()
        {
            // Repeated calls are harmless; the hook runs only while subscribed.
            if (!isSubscribedToEvents)
            {
                return;
            }

            UnSubscribeToEventsInternal();
            isSubscribedToEvents = false;
        }


        public void Show(T element)
        {
            // Assert is optional; without it a null is stored and passed on unchecked.
            Assert?.IsNotEqual(element, null, $"Trying to show a null value in displayer {name}");
            // Set before ShowInternal and Refresh so both can read model.
            model = element;
            ShowInternal(element);
            Refresh();
        }

        protected abstract void ShowInternal(T element);

        protected virtual void InitializeInternal()
        {
        }

        public virtual void Refresh()
        {
        }

        protected virtual void SubscribeToEventsInternal()
        {
        }

        protected virtual void UnSubscribeToEventsInternal()
        {
        }
    }
}
