using System;
using System.Collections.Generic;

namespace zaltanix.taskmanager
{
    /// <summary>
    /// Starts the tasks in order, each when the one before has completed, then calls onFinished.
    /// </summary>
    public static class TaskManager
    {
        public static void Run(IList<Task> tasks, Action onFinished)
        {
            RunFrom(tasks, 0, onFinished);
        }

        private static void RunFrom(IList<Task> tasks, int index, Action onFinished)
        {
            if (index == tasks.Count)
            {
                onFinished?.Invoke();
                return;
            }

            tasks[index].Run(() => RunFrom(tasks, index + 1, onFinished));
        }
    }
}
