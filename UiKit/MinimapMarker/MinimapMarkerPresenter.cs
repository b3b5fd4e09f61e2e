/*
 * Keeps MinimapMarkerState in step with the interactor's position and rotation streams and
 * forwards Click intents to the interactor. Bind sets the empty state before subscribing, so each
 * reducer has a previous state to copy the other field from. Position and rotation updates arrive
 * independently and each replaces only its own field.
 */
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.MinimapMarker
{
    public class MinimapMarkerPresenter : Presenter<MinimapMarkerState, MinimapMarkerIntent, IMinimapMarkerInteractor>
    {
	    public MinimapMarkerPresenter(IMinimapMarkerInteractor interactor) : base(interactor) { }

	    protected override void Bind()
	    {
		    SetState(MinimapMarkerState.CreateEmptyState());
		    intents.Where(intent => intent is MinimapMarkerIntent.Click)
			    .Select(intent => (MinimapMarkerIntent.Click) intent)
			    .Subscribe(Click);
		    interactor.PositionAsObservable().Subscribe(ChangePosition);
		    interactor.RotationAsObservable().Subscribe(ChangeRotation);
	    }

	    private void ChangeRotation(float obj)
	    {
		    SetState(MinimapMarkerState.ChangeRotation(State.Value, obj));
	    }

	    private void ChangePosition(Vector2 obj)
	    {
		    SetState(MinimapMarkerState.ChangePosition(State.Value, obj));
	    }
	    
		private void Click(MinimapMarkerIntent.Click obj)
		{
            interactor.Click(obj.Position, obj.Floor);
		}
    }
}
