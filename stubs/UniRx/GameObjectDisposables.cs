// Stand-in for UniRx (AddTo on engine objects): disposes when the GameObject is destroyed.
using System;
using UnityEngine;

namespace UniRx
{
    public static class GameObjectDisposableExtensions
    {
        /// <summary>Disposes now if the object is already gone, else when it is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            gameObject.WhenDestroyed(disposable.Dispose);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable?.Dispose();
                return disposable;
            }
            return disposable.AddTo(component.gameObject);
        }
    }
}
