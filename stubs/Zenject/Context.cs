// Stands in for Zenject's Context, SceneContext and ProjectContext (pre-6 API), written from their callers
// in src/ (FindObjectOfType<SceneContext>().Container, ProjectContext.Instance.Container).
// Stand-in only: the host puts the installers in Installers and calls Run(); Run injects and runs each
// installer in order, queues the scene's MonoBehaviours (of a SceneContext) for injection, then makes the
// NonLazy bindings and injects the queue. A SceneContext's container is a child of the ProjectContext's.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; protected set; }

        public void Run()
        {
            Container = CreateContainer();
            foreach (var installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            QueueObjects();
            Container.FinishInstall();
        }

        protected abstract DiContainer CreateContainer();

        protected virtual void QueueObjects()
        {
        }
    }

    public class SceneContext : Context
    {
        protected override DiContainer CreateContainer() => new DiContainer(ProjectContext.Instance.Container);

        protected override void QueueObjects()
        {
            var behaviours = gameObject.scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(b => !(b is MonoInstaller) && !(b is Context));
            foreach (var behaviour in behaviours)
            {
                Container.QueueForInject(behaviour);
            }
        }
    }

    public class ProjectContext : Context
    {
        private static ProjectContext _instance;

        /// <summary>Made on first use, on its own GameObject kept across scenes, with an empty container
        /// until the host runs it with its installers.</summary>
        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var gameObject = new GameObject("ProjectContext");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<ProjectContext>();
                    _instance.Container = new DiContainer();
                }
                return _instance;
            }
        }

        protected override DiContainer CreateContainer() => Container ?? new DiContainer();
    }
}
