/*
 * Connects the update view to the interactor. State starts with no update available. The
 * CheckForUpdate, Update and Skip intents are each filtered by type and forwarded to the
 * interactor. Each result from the interactor replaces the state: any problem becomes a no-update
 * state, and update info becomes a state whose message uses the configured language.
 */
using System;
using Domain.Entities;
using UiKit.Base;
using UniRx;

namespace App.Ui.Update
{
    public class UpdatePresenter : Presenter<UpdateState, UpdateIntent, IUpdateInteractor>
    {
        public UpdatePresenter(IUpdateInteractor interactor) : base(interactor)
        {
        }
        
        protected override void Bind()
        {
            SetState(new UpdateState());
            
            intents
                .Where(intent => intent is UpdateIntent.CheckForUpdate)
                .Select(intent => (UpdateIntent.CheckForUpdate) intent)
                .Subscribe(CheckForUpdate);
            intents
                .Where(intent => intent is UpdateIntent.Update)
                .Select(intent => (UpdateIntent.Update) intent)
                .Subscribe(Update);
            intents
                .Where(intent => intent is UpdateIntent.Skip)
                .Select(intent => (UpdateIntent.Skip) intent)
                .Subscribe(Skip);
            
            interactor.UpdateAsObservable().Subscribe(ChangeUpdateState);
        }

        private void Skip(UpdateIntent.Skip obj)
        {
            interactor.Skip();
        }

        private void Update(UpdateIntent.Update obj)
        {
            interactor.Update(obj.Url);
        }

        private void CheckForUpdate(UpdateIntent.CheckForUpdate obj)
        {
            interactor.CheckForUpdate();
        }
        
        private void ChangeUpdateState(Either<CheckUpdateProblem, UpdateInfo> either)
        {
            // Problems of every kind collapse to the same no-update state, so the view cannot tell
            // a failed check from no update.
            either.Match(
                problem => SetState(new UpdateState(problem)),
                info => SetState(new UpdateState(info, Configuration.Value<string>(Cfg.Lang))));
        }
    }
}
