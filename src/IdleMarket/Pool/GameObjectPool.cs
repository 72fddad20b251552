/*
 * Keeps one stack of inactive instances per prefab name and a map from each instance back to its
 * name. getObject pops a free instance or creates one, activates it and returns it. unloadObject
 * deactivates an instance and pushes it onto its name's stack. Init tops each prewarm entry up to
 * its count. Create uses the injected container, so it can only run after injection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Pool
{
    /// <summary>
    /// Instances of prefabs loaded by name from Resources. New instances are made through the DI container,
    /// so their [Inject] members are filled; unloaded instances are deactivated and handed out again.
    /// </summary>
    public class GameObjectPool : MonoBehaviour
    {
        [Serializable]
        public class Prewarm
        {
            public string prefabName;
            public int count;
        }

        [SerializeField] private Prewarm[] _prewarm = new Prewarm[0];

        [Inject] private DiContainer _container;

        /// <summary>
        /// Stacks are created on first use by FreeStack, so an unknown name gives an empty stack
        /// rather than an error.
        /// </summary>
        private readonly Dictionary<string, Stack<GameObject>> _free = new Dictionary<string, Stack<GameObject>>();
        /// <summary>
        /// Lets unloadObject find the right stack from the instance alone.
        /// </summary>
        private readonly Dictionary<GameObject, string> _prefabNames = new Dictionary<GameObject, string>();

        public void Init()
        {
            foreach (Prewarm entry in _prewarm)
            {
                // Counting from the current free total makes repeated Init calls add nothing. A
                // count of 5 with 2 already free creates 3.
                for (int i = FreeStack(entry.prefabName).Count; i < entry.count; i++)
                {
                    unloadObject(Create(entry.prefabName));
                }
            }
        }

        public GameObject getObject(string prefabName)
        {
            Stack<GameObject> free = FreeStack(prefabName);
            GameObject instance = free.Count > 0 ? free.Pop() : Create(prefabName);
            // Activated on every hand-out, since free instances are stored inactive.
            instance.SetActive(true);
            return instance;
        }

        public T Provide<T>(string prefabName) where T : Component
        {
            return getObject(prefabName).GetComponent<T>();
        }

        public void unloadObject(GameObject instance)
        {
            instance.SetActive(false);
            // The instance must have been made by Create; for any other object the dictionary
            // lookup throws KeyNotFoundException.
            FreeStack(_prefabNames[instance]).Push(instance);
        }

        private GameObject Create(string prefabName)
        {
            GameObject instance = _container.InstantiatePrefab(Resources.Load<GameObject>(prefabName));
            // Instances are parented under the pool object.
            instance.transform.SetParent(transform);
            _prefabNames.Add(instance, prefabName);
            return instance;
        }

        private Stack<GameObject> FreeStack(string prefabName)
        {
            if (!_free.TryGetValue(prefabName, out Stack<GameObject> stack))
            {
                stack = new Stack<GameObject>();
                _free.Add(prefabName, stack);
            }
            return stack;
        }
    }
}
