using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using UniRx;

namespace Core.TourModules.ShadowModule
{
    public interface IShadowController
    {
        IObservable<ShadowInfo> ShadowsAsObservable();

        /// <summary>
        /// The ids of the shadows the current point has faces for.
        /// </summary>
        IObservable<string[]> AvailableShadowsAsObservable();

        IObservable<(string id, JsonTourMetaData.Shadow shadow)> CompelledCurrentShadowAsObservable();
        void ClickShadow(string id, JsonTourMetaData.Shadow shadow);

        /// <summary>
        /// Picks the shadow whose multichoice is the current one's with this key set to this
        /// content, else the first that has this content for this key.
        /// </summary>
        void ClickShadow(string multichoiceKey, string contentId);
    }

    /// <summary>
    /// Publishes the tour's shadows, those its current point has, and the one shown (the default
    /// one when the tour starts), which RegularModule draws the points with; one lives across
    /// tours, each tour registering it as a module, and clears them when the tour stops.
    /// </summary>
    public class ShadowController : IShadowController, IMoveToPointModule
    {
        private static readonly (string, JsonTourMetaData.Shadow) NoShadow = (JsonTourMetaData.Shadow.DefaultId, null);

        private readonly BehaviorSubject<ShadowInfo> shadows = new BehaviorSubject<ShadowInfo>(null);
        private readonly BehaviorSubject<string[]> available = new BehaviorSubject<string[]>(Array.Empty<string>());
        private readonly BehaviorSubject<(string id, JsonTourMetaData.Shadow shadow)> current =
            new BehaviorSubject<(string id, JsonTourMetaData.Shadow shadow)>(NoShadow);
        private ITourComposition composition;

        public (string id, JsonTourMetaData.Shadow shadow) Current => current.Value;

        public IObservable<ShadowInfo> ShadowsAsObservable() => shadows;
        public IObservable<string[]> AvailableShadowsAsObservable() => available;
        public IObservable<(string id, JsonTourMetaData.Shadow shadow)> CompelledCurrentShadowAsObservable() => current;

        public void ClickShadow(string id, JsonTourMetaData.Shadow shadow)
        {
            current.OnNext((id, shadow));
        }

        public void ClickShadow(string multichoiceKey, string contentId)
        {
            var all = shadows.Value?.shadows;
            if (all == null)
                return;
            var choice = new Dictionary<string, string>(Current.shadow?.multichoice ?? new Dictionary<string, string>())
            {
                [multichoiceKey] = contentId
            };
            var match = all.FirstOrDefault(pair => pair.Value.multichoice != null && choice.All(c =>
                pair.Value.multichoice.TryGetValue(c.Key, out var value) && value == c.Value));
            if (match.Value == null)
                match = all.FirstOrDefault(pair => pair.Value.multichoice != null &&
                    pair.Value.multichoice.TryGetValue(multichoiceKey, out var value) && value == contentId);
            if (match.Value != null)
                current.OnNext((match.Key, match.Value));
        }

        public void Bind(ITourComposition composition)
        {
            this.composition = composition;
            var info = composition.Meta.Shadows;
            shadows.OnNext(info);
            current.OnNext(info.shadows.TryGetValue(JsonTourMetaData.Shadow.DefaultId, out var shadow)
                ? (JsonTourMetaData.Shadow.DefaultId, shadow)
                : NoShadow);
        }

        public UniTask OnMoveToPoint(TourPoint point, CancellationToken cancellationToken = default)
        {
            available.OnNext(composition.Meta.Points[point.Id].Shadows.Keys.ToArray());
            return UniTask.CompletedTask;
        }

        public UniTask OnMoveToPointImmediately(TourPoint point, CancellationToken cancellationToken = default) =>
            OnMoveToPoint(point, cancellationToken);

        public void Dispose()
        {
            composition = null;
            shadows.OnNext(null);
            available.OnNext(Array.Empty<string>());
            current.OnNext(NoShadow);
        }
    }
}
