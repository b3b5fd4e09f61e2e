/*
 * Intents enter through Dispatch; the resulting state is read or observed through the reactive
 * State property.
 */
using UniRx;

namespace UiKit.Base
{
    public interface IPresenter<TState, TIntent> where TIntent: IIntent 
                                                 where TState: IState
    {
        void Dispatch(TIntent intent);
        ReactiveProperty<TState> State { get; }
    }
}
