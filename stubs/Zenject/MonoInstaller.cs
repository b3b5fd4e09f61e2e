// Stand-in for Zenject's installers and scene context: the context runs each installer's
// bindings, creates the non-lazy ones, then injects every object of the scene.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; } = new DiContainer();

        public void Run(IEnumerable<GameObject> sceneRoots)
        {
            foreach (var installer in Installers)
                installer.Install(Container);
            Container.ResolveNonLazy();
            foreach (var root in sceneRoots)
                Container.InjectGameObject(root);
        }
    }
}
