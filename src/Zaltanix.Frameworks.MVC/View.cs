using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// A view of one model: SetModel keeps the model and lets the view draw it.
    /// </summary>
    public abstract class View<T> : MonoBehaviour
    {
        public T Model { get; private set; }

        public void SetModel(T model)
        {
            Model = model;
            Show(model);
        }

        protected abstract void Show(T model);
    }
}
