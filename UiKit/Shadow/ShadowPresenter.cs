/*
 * Connects ShadowView to the shadow interactor through the base presenter. Three intent kinds are
 * filtered from the intent stream and forwarded to interactor calls. The interactor's shadow,
 * available-list and current-id streams are folded into new immutable ShadowState values. Each
 * state change builds on State.Value, so the order in which updates arrive matters.
 */
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Base;
using UniRx;

namespace UiKit.Shadow
{
    public class ShadowPresenter : Presenter<ShadowState, ShadowIntent, IShadowInteractor>
    {
        public ShadowPresenter(IShadowInteractor interactor) : base(interactor)
        {
        }
        
        protected override void Bind()
        {
            // Set first, so the updates below read an existing state.
            SetState(ShadowState.CreateEmptyState());
            intents.Where(intent => intent is ShadowIntent.ClickShadow)
                .Select(intent => (ShadowIntent.ClickShadow)intent)
                .Subscribe(ClickShadow);
            
            intents.Where(intent => intent is ShadowIntent.ClickMultimenuShadow)
                .Select(intent => (ShadowIntent.ClickMultimenuShadow)intent)
                .Subscribe(ClickMultimenuShadow);
            
            intents.Where(intent => intent is ShadowIntent.Invoice)
                .Select(intent => (ShadowIntent.Invoice)intent)
                .Subscribe(Invoice);
            
            interactor.ShadowsAsObservable().Subscribe(ChangeShadows);
            interactor.AvailableShadowsAsObservable().Subscribe(ChangeAvailableShadows);
            interactor.CurrentShadowAsObservable().Subscribe(ChangeCurrentShadow);
        }

        private void ChangeCurrentShadow(string currentId)
        {
            SetState(ShadowState.ChangeCurrent(State.Value, currentId));
        }
        
        private void ChangeAvailableShadows(string[] availableShadows)
        {
            SetState(ShadowState.ChangeAvailableShadows(State.Value, availableShadows));
        }

        /// <summary>
        /// A new shadow set resets the available list to null and the current id to the default, so
        /// an available list must arrive after it to take effect.
        /// </summary>
        private void ChangeShadows(ShadowInfo shadow)
        {
            SetState(ShadowState.ChangeShadows(shadow));
        }

        private void ClickShadow(ShadowIntent.ClickShadow intent)
        {
            interactor.ClickShadow(intent.Id, intent.Shadow);
        }
        
        private void ClickMultimenuShadow(ShadowIntent.ClickMultimenuShadow intent)
        {
            // Multimenu clicks reuse the key/value ClickShadow overload, passing the choice key
            // and the content id.
            interactor.ClickShadow(intent.multichoiceKey, intent.content.id);
        }
        
        private void Invoice(ShadowIntent.Invoice intent)
        {
            interactor.Invoice(intent.invoice);
        }
    }
}
