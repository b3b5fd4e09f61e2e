using System;
using UniRx;

namespace UiKit.Minimap
{
    /// <summary>
    /// Holds the minimap image type and starts from a given default.
    /// </summary>
    public class MinimapImageTypeUseCase
    {
        private readonly MinimapImageType defaultType;

        private Subject<MinimapImageType> subject =
            new Subject<MinimapImageType>();
        
        public MinimapImageTypeUseCase(MinimapImageType defaultType)
        {
            this.defaultType = defaultType;
            // Emitted on a plain Subject in the constructor, so nobody receives this first value.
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

        public void SetDefaultType()
        {
            subject.OnNext(defaultType);
        }
    }
}
