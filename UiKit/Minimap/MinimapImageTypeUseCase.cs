/*
 * Keeps the current minimap image type, starting from and resettable to a default given at
 * construction, and replays the latest value to each new subscriber.
 */
using System;
using UniRx;

namespace UiKit.Minimap
{
    public class MinimapImageTypeUseCase
    {
        private readonly MinimapImageType defaultType;

        private ReplaySubject<MinimapImageType> subject =
            new ReplaySubject<MinimapImageType>(1);
        
        public MinimapImageTypeUseCase(MinimapImageType defaultType)
        {
            this.defaultType = defaultType;
            // The subject replays the latest type, so later subscribers start from this default.
            SetDefaultType();
        }

        public IObservable<MinimapImageType> MinimapImageTypeAsObservable()
        {
            return subject;
        }

        public void SetMinimapImageType(MinimapImageType type)
        {
            subject.OnNext(type);
        }

        /// <summary>
        /// Reverts to the construction-time type, which subscribers then receive like any other
        /// change.
        /// </summary>
        public void SetDefaultType()
        {
            subject.OnNext(defaultType);
        }
    }
}
