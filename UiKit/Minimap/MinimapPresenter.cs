/*
 * Presenter that keeps MinimapState in step with the interactor's floor, floor list, image type
 * and texture streams, and turns view intents into interactor calls. Intents never change the
 * state directly: a requested floor or type reaches the state only when the interactor's stream
 * emits it back.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.Minimap
{
    public class MinimapPresenter : Presenter<MinimapState, MinimapIntent, IMinimapInteractor>
    {
        public MinimapPresenter(IMinimapInteractor interactor) : base(interactor) { }

        protected override void Bind()
        {
            // Set first so each reducer below has a previous state to copy from, including for
            // values a stream emits as soon as it is subscribed.
            SetState(MinimapState.CreateEmptyState());
            
            // The type test followed by a cast splits the single intent stream into one handler
            // per intent kind.
            intents.Where(intent => intent is MinimapIntent.ChangeFloor)
                .Select(intent => (MinimapIntent.ChangeFloor) intent)
                .Subscribe(SetFloor);
            
            intents.Where(intent => intent is MinimapIntent.ChangeType)
                .Select(intent => (MinimapIntent.ChangeType) intent)
                .Subscribe(SetType);
            
            interactor.FloorsAsObservable().Subscribe(ChangeFloors);
            interactor.FloorAsObservable().Subscribe(ChangeCurrentFloor);
            interactor.ImageTypeAsObservable().Subscribe(ChangeImageType);
            interactor.CurrentFloorTextureAsObservable().Subscribe(ChangeImageUri);
        }

        private void ChangeFloors(System.Collections.Generic.Dictionary<int, string> obj)
        {
            SetState(MinimapState.ChangeFloors(State.Value, obj));
        }

        private void ChangeCurrentFloor(int obj)
        {
            SetState(MinimapState.ChangeCurrentFloor(State.Value, obj));
        }

        private void ChangeImageType(MinimapImageType obj)
        {
            SetState(MinimapState.ChangeImageType(State.Value, obj));
        }

        private void ChangeImageUri(System.Uri obj)
        {
            SetState(MinimapState.ChangeImageUri(State.Value, obj));
        }

        private void SetType(MinimapIntent.ChangeType obj)
        {
            interactor.SetType(obj.Type);
        }

        private void SetFloor(MinimapIntent.ChangeFloor obj)
        {
            interactor.SetFloor(obj.Floor);
        }
    }
}
