using System;
using UiKit.Base;
using UnityEngine;
using UniRx;

namespace UiKit.Reticle
{
    /// <summary>
    /// Forwards reticle commands to observers as streams; it keeps no state of its own.
    /// </summary>
    public class ReticleTVInteractor : IReticleTVInteractor
    {
        const float crossDurationInSeconds = 0.5f;
        
        private readonly Subject<(ReticleTVState.IPosition, IReticleInfo)> positionSubject = new Subject<(ReticleTVState.IPosition, IReticleInfo)>();
        private readonly Subject<ReticleType> typeSubject = new Subject<ReticleType>();
        private readonly Subject<Unit> disableSubject = new Subject<Unit>();

        public void ChangePosition(ReticleTVState.IPosition position, IReticleInfo reticleInfo)
        {
            positionSubject.OnNext((position, reticleInfo));
        }

        /// <summary>
        /// A cross reverts to regular after half a second. Each cross starts its own timer, so a
        /// second cross inside that window is cut short by the earlier timer.
        /// </summary>
        public void ChangeType(ReticleType type)
        {
            typeSubject.OnNext(type);

            // The timer subscription is not kept, so it cannot be cancelled and still fires after
            // another type has been set.
            if (type == ReticleType.cross)
                Observable.Timer(TimeSpan.FromSeconds(crossDurationInSeconds)).Subscribe(_ => { typeSubject.OnNext(ReticleType.regular); });
        }

        public void Disable()
        {
            disableSubject.OnNext(Unit.Default);
        }

        public IObservable<(ReticleTVState.IPosition, IReticleInfo)> PositionAsObservable()
        {
            return positionSubject;
        }

        public IObservable<ReticleType> TypeAsObservable()
        {
            return typeSubject;
        }

        public IObservable<Unit> DisableAsObservable()
        {
            return disableSubject;
        }
    }
}
