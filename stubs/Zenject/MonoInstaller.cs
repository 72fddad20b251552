// Stands in for Zenject's MonoInstaller and MonoInstaller<TDerived> (pre-6 API), written from the installers
// in src/: a MonoBehaviour whose InstallBindings() adds bindings to the Container of the context that runs it.
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        [Inject] protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
