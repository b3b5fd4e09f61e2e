/*
 * Connects the notice view to the interactor. State starts empty. A NoticeText intent does not set
 * state directly: it goes to the interactor, and every text the interactor emits, whether from
 * intents or from actions, becomes the new state.
 */
using UiKit.Base;
using UniRx;

namespace App.Ui.Notice
{
    public class NoticePresenter:Presenter<NoticeState, NoticeIntent, INoticeInteractor>
    {
        public NoticePresenter(INoticeInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // The empty state has a null text, so the view starts hidden.
            SetState(NoticeState.CreateEmptyState());
            
            intents
                .Where(intent => intent is NoticeIntent.NoticeText)
                .Select(intent => (NoticeIntent.NoticeText) intent)
                .Subscribe(ChangeTextIntent);
            
            interactor.TextAsObservable().Subscribe(ChangeState);
        }

        private void ChangeState(string obj)
        {
            SetState(NoticeState.ChangeText(obj));
        }

        private void ChangeTextIntent(NoticeIntent.NoticeText obj)
        {
            interactor.ChangeText(obj.Text);
        }
    }
}
