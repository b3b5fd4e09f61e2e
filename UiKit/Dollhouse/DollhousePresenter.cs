/*
 * Publishes whether the dollhouse is active as presenter state. It starts from not in the
 * dollhouse and wraps every flag from the interactor in a fresh state object.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.Dollhouse
{
    public class DollhousePresenter : Presenter<DollhouseState, DollhouseIntent, IDollhouseInteractor>
    {
        public DollhousePresenter(IDollhouseInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(DollhouseState.CreateEmptyState());
            interactor.IsInDollhouseAsObservable().Subscribe(ChangeState);
        }

        public void ChangeState(bool isDollhouse)
        {
            SetState(DollhouseState.ChangeState(isDollhouse));
        }
    }
}
