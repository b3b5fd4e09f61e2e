/*
 * Gets a view of a given type, optionally under a transform, and closes it.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.ViewController
{
    public interface IViewProvider
    {
        T GetView<T>(Transform transform = null) where T : BaseView;
        void Close<T>(T view) where T : BaseView;
    }
}
