using System.Collections.Generic;
using UiKit.Base;

namespace UiKit.ViewController
{
    using UnityEngine;

    /// <summary>
    /// Keeps closed views in memory instead of destroying them. GetView hands back the first pooled
    /// view of the requested type, or null when none is pooled.
    /// </summary>
    public class KeepViewProvider : IViewProvider
    {
        private readonly List<BaseView> poolView = new();

        public void Close<T>(T view) where T : BaseView
        {
            poolView.Add(view);
        }

        public T GetView<T>(Transform transform = null) where T : BaseView
        {
            T result = poolView.Find(x => x is T) as T;

            if (result == null)
            {
                return null;
            }

            // Removing the view keeps it from being handed out twice until it is closed again.
            poolView.Remove(result);

            if (transform != null)
            {
                result.transform.SetParent(transform);
                // SetParent keeps world scale by default, which can change local scale, so it is
                // reset to one.
                result.transform.localScale = Vector3.one;
            }
            return result;
        }
    }

}
