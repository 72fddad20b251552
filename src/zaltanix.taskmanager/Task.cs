using System;
using UnityEngine;

namespace zaltanix.taskmanager
{
    /// <summary>
    /// One step of a scene's start-up chain. Complete() ends it and lets the next one start.
    /// </summary>
    public abstract class Task : MonoBehaviour
    {
        private Action _onComplete;

        public void Run(Action onComplete)
        {
            _onComplete = onComplete;
            DoStart();
        }

        protected abstract void DoStart();

        protected void Complete()
        {
            _onComplete();
        }
    }
}
