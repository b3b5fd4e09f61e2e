/*
 * Composite view that shows and hides a serialized array of child views in order, injecting each
 * child from the container just before showing it.
 */
using UiKit.Base;
using UnityEngine;
using Zenject;

namespace UiKit.Connected
{
    public abstract class ConnectedView : BaseView
    {
        [SerializeField] private BaseView[] views;

        [Inject] protected DiContainer container;

        public override void Hide()
        {
            for (var i = 0; i < views.Length; i++)
            {
                views[i].Hide();
            }
        }

        public override void Show()
        {
            for (var i = 0; i < views.Length; i++)
            {
                // Injection runs again on every Show.
                container.Inject(views[i]);
                views[i].Show();
            }
        }
    }
}
