/*
 * Creates views by cloning the first prefab in the scriptable object's list that matches the
 * requested type, optionally under a parent. It then injects dependencies into the clone and into
 * every child component implementing INeedInjectBeforeUse. Closing destroys the view's game
 * object, so no instance is reused.
 */
using Castle.Core.Internal;
using UiKit.Base;
using Zenject;

namespace UiKit.ViewController
{
    using UnityEngine;

    public class InstantiatesViewProvider : IViewProvider
    {
        private readonly DiContainer container;
        private readonly ViewProviderScriptableObject scriptableObj;

        public InstantiatesViewProvider(DiContainer container, ViewProviderScriptableObject scriptableObj)
        {
            this.container = container;
            this.scriptableObj = scriptableObj;
        }

        public void Close<T>(T view) where T : BaseView
        {
            Object.Destroy(view.gameObject);
        }

        public T GetView<T>(Transform transform = null) where T : BaseView
        {
            // Only the first list entry assignable to T is used, so order in the list decides
            // between matching prefabs.
            T prefab = scriptableObj.view.Find(x => x is T) as T;
            T result;
            if (transform != null)
            {
                result = Object.Instantiate(prefab, transform);
            }
            else
            {
                result = Object.Instantiate(prefab);
            }
            container.Inject(result);

            // Passing true includes inactive children, so components on disabled objects are
            // injected as well.
            var inject = result.gameObject.GetComponentsInChildren<Zenject.INeedInjectBeforeUse>(true);
            foreach (var obj in inject)
            {
                container.Inject(obj);
            }
            return result;
        }
    }
}
