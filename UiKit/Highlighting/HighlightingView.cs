/*
 * Forwards pointer highlighting from the injected presenter's state to scene objects while the
 * view is shown. Show subscribes to the state and Hide disposes that subscription, so Render runs
 * only between them. Each state can name an entered, a stayed and an exited GameObject. Render
 * calls the matching IHighlightingObject handler on each one that has the component, in enter,
 * stay, exit order, and skips objects without it.
 */
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Highlighting
{
    public class HighlightingView : BaseView
    {
        [Inject] private HighlightingPresenter highlightingPresenter = null;
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        
        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            disposable.Clear();
        }

        public override void Show()
        {
            highlightingPresenter.State
                .Subscribe(Render)
                .AddTo(disposable);
        }

        private void Render(HighlightingState state)
        {
            if (state.PointerEnter != null)
            {
                IHighlightingObject component = state.PointerEnter.GetComponent<IHighlightingObject>();
                if (component != null)
                {
                    component.OnMouseEnter();
                }
            }

            if (state.PointerStay != null)
            {
                IHighlightingObject component = state.PointerStay.GetComponent<IHighlightingObject>();
                if (component != null)
                {
                    component.OnMouseStay();
                }
            }

            if (state.PointerExit != null)
            {
                IHighlightingObject component = state.PointerExit.GetComponent<IHighlightingObject>();
                if (component != null)
                {
                    component.OnMouseExit();
                }
            }
        }
    }
}
