/*
 * Generic presenter base. It holds the interactor and a reactive state, feeds dispatched intents
 * into a subject, and skips state writes equal to the current value.
 */
using UniRx;

namespace UiKit.Base
{
    public abstract class Presenter<TState, TIntent, TInteractor> : IPresenter<TState, TIntent> 
        where TState : IState
        where TIntent : IIntent
        where TInteractor : IInteractor
    {
        protected TInteractor interactor;
        public ReactiveProperty<TState> State { get; } = new ReactiveProperty<TState>();

        protected abstract void Bind();

        /// <summary>
        /// Bind runs inside the base constructor, before any derived constructor body, so overrides
        /// may rely only on the interactor and on field initializers.
        /// </summary>
        public Presenter(TInteractor interactor)
        {
            this.interactor = interactor;
            Bind();
        }
        
        protected Subject<TIntent> intents = new Subject<TIntent>();
        
        protected virtual void SetState(TState setState)
        {
            // The state classes shown here do not override Equals, so this compares references and
            // every new instance is published.
            if(Equals(State.Value, setState)) return;
            State.Value = setState;
        }

        public void Dispatch(TIntent intent)
        {
            intents.OnNext(intent);
        }
    }
}
