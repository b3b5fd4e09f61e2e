/*
 * Relays reticle commands to observers through three UniRx subjects, one each for position, type
 * and disable. Callers push through ChangePosition, ChangeType and Disable, and each AsObservable
 * method hands out the matching subject. Plain Subjects keep no last value, so an observer only
 * receives events sent after it subscribes. ChangeType also schedules the automatic return from
 * cross to regular.
 */
using System;
using UiKit.Base;
using UnityEngine;
using UniRx;

namespace UiKit.Reticle
{
    public class ReticleTVInteractor : IReticleTVInteractor
    {
        /// <summary>
        /// Seconds a cross stays before regular is pushed.
        /// </summary>
        const float crossDurationInSeconds = 0.5f;
        
        private readonly Subject<(ReticleTVState.IPosition, IReticleInfo)> positionSubject = new Subject<(ReticleTVState.IPosition, IReticleInfo)>();
        private readonly Subject<ReticleType> typeSubject = new Subject<ReticleType>();
        private readonly Subject<Unit> disableSubject = new Subject<Unit>();
        /// <summary>
        /// Pending cross-to-regular timer. It is null until the first cross.
        /// </summary>
        private IDisposable crossTimer;

        public void ChangePosition(ReticleTVState.IPosition position, IReticleInfo reticleInfo)
        {
            positionSubject.OnNext((position, reticleInfo));
        }

        /// <summary>
        /// A cross reverts to regular after half a second. Each new type cancels the earlier
        /// cross's timer, so a second cross lasts its full half second.
        /// </summary>
        public void ChangeType(ReticleType type)
        {
            typeSubject.OnNext(type);

            // Disposal runs for every type, so a non-cross type set within the half second is not
            // overwritten by regular.
            crossTimer?.Dispose();
            if (type == ReticleType.cross)
                crossTimer = Observable.Timer(TimeSpan.FromSeconds(crossDurationInSeconds)).Subscribe(_ => { typeSubject.OnNext(ReticleType.regular); });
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
