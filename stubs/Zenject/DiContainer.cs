// Stands in for Zenject's DiContainer (pre-6 API), written for this project from the installers and
// the callers in src/: bindings (Bind, BindAllInterfacesAndSelf, BindFactory), resolving by type and id,
// constructor injection, [Inject] fields and properties (base class first) and then [Inject] methods,
// Inject / InjectGameObject on objects made elsewhere, Instantiate and InstantiatePrefab with injection.
// AsSingle keeps one instance per concrete type, AsCached one per binding, neither a new one per request.
// Objects bound FromInstance and the scene's MonoBehaviours are injected when first handed out, or when
// the container is finished (FinishInstall: NonLazy bindings are made, then the queue is injected).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly DiContainer _parent;
        private readonly List<ConcreteIdBinder> _bindings = new List<ConcreteIdBinder>();
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        private readonly HashSet<ConcreteIdBinder> _resolving = new HashSet<ConcreteIdBinder>();
        private readonly List<object> _injectQueue = new List<object>();

        public DiContainer() { }

        public DiContainer(DiContainer parent)
        {
            _parent = parent;
        }

        public ConcreteIdBinder Bind<TContract>() => AddBinding(new[] { typeof(TContract) }, typeof(TContract));

        public ConcreteIdBinder BindAllInterfacesAndSelf<T>() =>
            AddBinding(typeof(T).GetInterfaces().Prepend(typeof(T)).ToArray(), typeof(T));

        public ConcreteIdBinder BindFactory<TValue, TFactory>() where TFactory : Factory<TValue> =>
            AddBinding(new[] { typeof(TFactory) }, typeof(TFactory)).AsCached();

        public ConcreteIdBinder BindFactory<TParam1, TParam2, TValue, TFactory>() where TFactory : Factory<TParam1, TParam2, TValue> =>
            AddBinding(new[] { typeof(TFactory) }, typeof(TFactory)).AsCached();

        private ConcreteIdBinder AddBinding(Type[] contracts, Type concrete)
        {
            var binder = new ConcreteIdBinder(this, contracts, concrete);
            _bindings.Add(binder);
            return binder;
        }

        /// <summary>The object is injected when first handed out, or at FinishInstall at the latest.</summary>
        internal void QueueForInject(object instance)
        {
            if (instance != null && !_injectQueue.Contains(instance))
            {
                _injectQueue.Add(instance);
            }
        }

        /// <summary>Called by the contexts after the installers: makes the NonLazy bindings,
        /// then injects every object still waiting in the queue.</summary>
        internal void FinishInstall()
        {
            foreach (var binding in _bindings.Where(b => b.IsNonLazy).ToList())
            {
                Provide(binding);
            }
            while (_injectQueue.Count > 0)
            {
                Inject(_injectQueue[0]);
            }
        }

        public T Resolve<T>() => (T)ResolveId(typeof(T), null);

        private object ResolveId(Type type, object id)
        {
            if (!TryResolve(type, id, out var result))
            {
                throw new ZenjectException($"Unable to resolve '{type}'{(id == null ? "" : $" with id '{id}'")}.");
            }
            return result;
        }

        private bool TryResolve(Type type, object id, out object result)
        {
            var matches = _bindings.Where(b => Equals(b.Id, id) && b.Contracts.Contains(type)).ToList();
            if (matches.Count > 1)
            {
                throw new ZenjectException($"Found multiple matches when only one was expected for '{type}'.");
            }
            if (matches.Count == 1)
            {
                result = Provide(matches[0]);
                return true;
            }
            if (type == typeof(DiContainer) && id == null)
            {
                result = this;
                return true;
            }
            if (_parent != null)
            {
                return _parent.TryResolve(type, id, out result);
            }
            result = null;
            return false;
        }

        private object Provide(ConcreteIdBinder binding)
        {
            if (binding.HasValue)
            {
                return binding.Value;
            }
            if (binding.Scope == BindScope.Single && binding.Kind == BindKind.New && _singles.TryGetValue(binding.Concrete, out var single))
            {
                return single;
            }
            if (!_resolving.Add(binding))
            {
                throw new ZenjectException($"Circular dependency detected while resolving '{binding.Concrete}'.");
            }
            try
            {
                object value;
                switch (binding.Kind)
                {
                    case BindKind.Instance:
                        // Kept first, so that objects it injects may refer back to it.
                        value = binding.Instance;
                        binding.Keep(value);
                        if (_injectQueue.Contains(value))
                        {
                            Inject(value);
                        }
                        return value;
                    case BindKind.Resolve:
                        value = ResolveId(binding.Concrete, binding.ResolveId);
                        break;
                    default:
                        // The instance is kept before its members are injected, so that members may refer back to it.
                        var args = new List<Arg>();
                        value = Construct(binding.Concrete, args);
                        if (binding.Scope == BindScope.Single)
                        {
                            _singles[binding.Concrete] = value;
                        }
                        else if (binding.Scope == BindScope.Cached)
                        {
                            binding.Keep(value);
                        }
                        InjectMembers(value, args);
                        if (value is Component component)
                        {
                            component.gameObject.SetActive(true);
                        }
                        return value;
                }
                if (binding.Scope != BindScope.Transient)
                {
                    binding.Keep(value);
                }
                return value;
            }
            finally
            {
                _resolving.Remove(binding);
            }
        }

        public T Instantiate<T>() => (T)InstantiateExplicit(typeof(T), new List<Arg>());

        internal object InstantiateExplicit(Type type, List<Arg> args)
        {
            var value = Construct(type, args);
            InjectMembers(value, args);
            if (value is Component component)
            {
                component.gameObject.SetActive(true);
            }
            return value;
        }

        /// <summary>Clones the prefab inactive, injects every MonoBehaviour of the clone, then activates it
        /// as the prefab was, so Awake and OnEnable see the injected members.</summary>
        public GameObject InstantiatePrefab(Object prefab)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            bool wasActive = source.activeSelf;
            source.SetActive(false);
            var clone = Object.Instantiate(source);
            source.SetActive(wasActive);
            InjectGameObject(clone);
            clone.SetActive(wasActive);
            return clone;
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        public void Inject(object injectable) => InjectMembers(injectable, new List<Arg>());

        private object Construct(Type type, List<Arg> args)
        {
            // Zenject's instantiator refuses Component types and points to InstantiateComponent or
            // a prefab, while this stub builds the component on a new GameObject of its own and
            // activates it once its members are injected.
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A component is made on a new inactive GameObject; it is activated once injected.
                var gameObject = new GameObject(type.Name);
                gameObject.SetActive(false);
                return gameObject.AddComponent(type);
            }
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                ?? constructors.OrderBy(c => c.GetParameters().Length).First();
            var values = constructor.GetParameters().Select(p => ResolveParameter(p, args)).ToArray();
            return constructor.Invoke(values);
        }

        private object ResolveParameter(ParameterInfo parameter, List<Arg> args)
        {
            var attribute = parameter.GetCustomAttribute<InjectAttribute>();
            bool optional = (attribute?.Optional ?? false) || parameter.HasDefaultValue;
            if (TryGetValue(parameter.ParameterType, attribute?.Id, optional, args, out var value))
            {
                return value;
            }
            return parameter.HasDefaultValue ? parameter.DefaultValue
                : parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }

        private bool TryGetValue(Type type, object id, bool optional, List<Arg> args, out object value)
        {
            int index = args.FindIndex(a => type.IsAssignableFrom(a.Type));
            if (index >= 0)
            {
                value = args[index].Value;
                args.RemoveAt(index);
                return true;
            }
            if (TryResolve(type, id, out value))
            {
                return true;
            }
            if (!optional)
            {
                throw new ZenjectException($"Unable to resolve '{type}'{(id == null ? "" : $" with id '{id}'")}.");
            }
            return false;
        }

        private void InjectMembers(object injectable, List<Arg> args)
        {
            _injectQueue.Remove(injectable);
            var chain = new List<Type>();
            for (var type = injectable.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                chain.Insert(0, type);
            }
            foreach (var type in chain)
            {
                foreach (var field in type.GetFields(Declared))
                {
                    var attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null && TryGetValue(field.FieldType, attribute.Id, attribute.Optional, args, out var value))
                    {
                        field.SetValue(injectable, value);
                    }
                }
                foreach (var property in type.GetProperties(Declared))
                {
                    var attribute = property.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null && TryGetValue(property.PropertyType, attribute.Id, attribute.Optional, args, out var value))
                    {
                        property.SetValue(injectable, value);
                    }
                }
            }
            foreach (var type in chain)
            {
                foreach (var method in type.GetMethods(Declared).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    method.Invoke(injectable, method.GetParameters().Select(p => ResolveParameter(p, args)).ToArray());
                }
            }
        }
    }

    internal readonly struct Arg
    {
        public readonly Type Type;
        public readonly object Value;

        public Arg(Type type, object value)
        {
            Type = type;
            Value = value;
        }
    }
}
