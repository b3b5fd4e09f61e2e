/*
 * TV reticle contract: ChangePosition pairs a position with reticle info, ChangeType switches the
 * reticle type, and Disable turns the reticle off. Each of these three calls has a matching
 * observable for subscribers.
 */
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.Reticle
{

    public interface IReticleTVInteractor : IInteractor
    {
        void ChangePosition(ReticleTVState.IPosition position, IReticleInfo reticleInfo);
        void ChangeType(ReticleType type);
        void Disable();

        IObservable<(ReticleTVState.IPosition, IReticleInfo)> PositionAsObservable();
        IObservable<ReticleType> TypeAsObservable();
        IObservable<Unit> DisableAsObservable();
    }
}
