// Stands in for Zenject's binding chain (pre-6 API), written from the installers in src/:
// Bind<T>() / BindAllInterfacesAndSelf<T>() followed by WithId, To<T>, FromInstance, FromResolve,
// AsSingle, AsCached and NonLazy. With no From..., the concrete type is built by the container.
using System;

namespace Zenject
{
    internal enum BindKind { New, Instance, Resolve }

    internal enum BindScope { Transient, Single, Cached }

    public class ConcreteIdBinder
    {
        private readonly DiContainer _container;

        internal readonly Type[] Contracts;
        internal Type Concrete;
        internal object Id;
        internal BindKind Kind;
        internal BindScope Scope;
        internal object Instance;
        internal object ResolveId;
        internal bool IsNonLazy;
        internal bool HasValue;
        internal object Value;

        internal ConcreteIdBinder(DiContainer container, Type[] contracts, Type concrete)
        {
            _container = container;
            Contracts = contracts;
            Concrete = concrete;
        }

        internal void Keep(object value)
        {
            Value = value;
            HasValue = true;
        }

        public ConcreteIdBinder WithId(object id)
        {
            Id = id;
            return this;
        }

        public ConcreteIdBinder To<TConcrete>()
        {
            Concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteIdBinder FromInstance(object instance)
        {
            Kind = BindKind.Instance;
            Instance = instance;
            _container.QueueForInject(instance);
            return this;
        }

        /// <summary>Hands out what the container resolves for the concrete type under the given id.</summary>
        public ConcreteIdBinder FromResolve(object id = null)
        {
            Kind = BindKind.Resolve;
            ResolveId = id;
            return this;
        }

        public ConcreteIdBinder AsSingle()
        {
            Scope = BindScope.Single;
            return this;
        }

        public ConcreteIdBinder AsCached()
        {
            Scope = BindScope.Cached;
            return this;
        }

        public void NonLazy()
        {
            IsNonLazy = true;
        }
    }
}
