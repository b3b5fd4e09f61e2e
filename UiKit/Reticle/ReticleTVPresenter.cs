/*
 * Links reticle intents to the interactor and the interactor's streams back to state. Position,
 * type and disable intents are forwarded as interactor calls. The interactor's position, type and
 * disable streams then rebuild an immutable ReticleTVState. State starts disabled when Bind runs.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.Reticle {
    public class ReticleTVPresenter : Presenter<ReticleTVState, ReticleTVIntent, IReticleTVInteractor> {
        public ReticleTVPresenter(IReticleTVInteractor interactor) : base(interactor) {
        }

        protected override void Bind() {
            SetState(ReticleTVState.CreateDisableState());
            interactor.PositionAsObservable().Subscribe(ChangePosition);
            interactor.TypeAsObservable().Subscribe(ChangeType);
            interactor.DisableAsObservable().Subscribe(Disable);
            
            // Each intent kind is filtered and then cast in its own chain; the filter guarantees
            // the cast never yields null.
            intents.Where(intent => intent is ReticleTVIntent.ChangePosition)
                .Select(intent => intent as ReticleTVIntent.ChangePosition)
                .Subscribe(IntentChangePosition);
            intents.Where(intent => intent is ReticleTVIntent.ChangeType).Select(intent => intent as ReticleTVIntent.ChangeType)
                .Subscribe(IntentChangeType);
            intents.Where(intent => intent is ReticleTVIntent.DisableReticle).Select(intent => intent as ReticleTVIntent.DisableReticle)
                .Subscribe(IntentDisable);
        }

        /// <summary>
        /// Keeps the current type and replaces the position and reticle info together.
        /// </summary>
        private void ChangePosition((ReticleTVState.IPosition pos, IReticleInfo info) obj) =>
            SetState(ReticleTVState.ChangePosition(obj.pos, obj.info, State.Value));

        private void IntentChangePosition(ReticleTVIntent.ChangePosition obj) =>
            interactor.ChangePosition(obj.Position, obj.ReticleInfo);
        
        private void IntentChangeType(ReticleTVIntent.ChangeType obj) => interactor.ChangeType(obj.Type);

        private void IntentDisable(ReticleTVIntent.DisableReticle obj) => interactor.Disable();

        /// <summary>
        /// Keeps the current position and info and replaces only the type.
        /// </summary>
        private void ChangeType(ReticleType type) => SetState(ReticleTVState.ChangeType(type, State.Value));
        private void Disable(Unit obj) {
            // When the reticle is already disabled (no position), no new state is pushed.
            if (State.Value.Position == null)
                return;
            SetState(ReticleTVState.CreateDisableState());
        }
    }
}
