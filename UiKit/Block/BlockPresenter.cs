/*
 * Turns the deleting flag into block state. It starts hidden and publishes a new state only when
 * the flag differs from the current one.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.Block
{
    public class BlockPresenter : Presenter<BlockState, BlockIntent, IBlockInteractor>
    {
        public BlockPresenter(IBlockInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(new BlockState(false));
            interactor.ObserveShowBlock().Subscribe(ShowBlock);
        }

        private void ShowBlock(bool show)
        {
            if(show == State.Value.Show) return;

            SetState(new BlockState(show));
        }
    }
}
