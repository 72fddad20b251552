// Stands in for Zenject's Factory<TValue> and Factory<TParam1, TParam2, TValue> (pre-6 API), written from
// their callers in src/ (CallCreator<T>, CarController.Factory, GeneratorModel.Factory, ...): Create builds
// a new TValue through the container that bound the factory; the arguments go to its constructor (matched
// by type) and the new object is injected.
using System.Collections.Generic;

namespace Zenject
{
    public class Factory<TValue>
    {
        [Inject] private DiContainer _container;

        public virtual TValue Create()
        {
            return (TValue)_container.InstantiateExplicit(typeof(TValue), new List<Arg>());
        }
    }

    public class Factory<TParam1, TParam2, TValue>
    {
        [Inject] private DiContainer _container;

        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            var args = new List<Arg> { new Arg(typeof(TParam1), param1), new Arg(typeof(TParam2), param2) };
            return (TValue)_container.InstantiateExplicit(typeof(TValue), args);
        }
    }
}
