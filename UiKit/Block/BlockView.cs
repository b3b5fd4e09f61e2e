/*
 * Toggles the block object from the presenter's state while the view is shown. Show subscribes to
 * the state stream and Hide drops that subscription.
 */
using System;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Block
{
    public class BlockView : BaseView
    {
        [SerializeField] private GameObject block;
        [Inject] private BlockPresenter blockPresenter;
        
        private CompositeDisposable disposablePresenter = new CompositeDisposable();
        
        public override void Hide()
        {
            Unsubscribe();
        }

        public override void Show()
        {
            // ReactiveProperty replays its current value on subscribe, so the overlay is set right
            // away.
            Subscribe(blockPresenter.State);
        }

        public override void ClickClose()
        {
        }

        #region MVP

        protected void Subscribe(IObservable<BlockState> obs)
        {
            obs.Subscribe(Render).AddTo(disposablePresenter);
        }

        protected void Unsubscribe()
        {
            disposablePresenter.Clear();
        }

        private void Render(BlockState state)
        {
            // A null state counts as hidden.
            block.SetActive(state!=null && state.Show);
        }
        #endregion
    }
}
