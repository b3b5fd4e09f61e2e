/*
 * Holds the floor data of the running tour as observable streams. Init publishes the tour's
 * metadata and forwards the floor of each point from the tour's PointHandlerModule as a floor
 * change. Done publishes null metadata and drops that forwarding. Floors derives a key-to-title
 * map from the metadata, and Floor merges the start floor with later floor changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Domain.Entities;
using SharedGateways.TourLaunch;
using UniRx;

namespace UiKit.Minimap
{
    public class MinimapFloorUseCase
    {
        /// <summary>
        /// Starts at null, so subscribers before Init get a null map from Floors and floor 0 from
        /// Floor.
        /// </summary>
        private BehaviorSubject<TourMetaData> metaSubject = new BehaviorSubject<TourMetaData>(null);
        private Subject<int> floorSubject = new Subject<int>();
        private CompositeDisposable disposable = new CompositeDisposable();

        public void Init(TourLaunchStatus.Playing playing)
        {
            metaSubject.OnNext(playing.Meta);
            var handler = playing.TourObject.GetModule<PointHandlerModule>();
            if (handler != null)
                handler.AsObservable().Subscribe(
                    point =>
                    {
                        floorSubject.OnNext(point.Floor);
                    }
                ).AddTo(disposable);
        }

        public IObservable<Dictionary<int, string>> Floors()
        {
            // Empty titles fall back to the key, so {1: "", 2: "Hall"} becomes {1: "1", 2:
            // "Hall"}; null metadata gives a null map.
            return metaSubject.Select(meta => meta?.Floor.ToDictionary(pair => pair.Key, pair =>
                {
                    if (string.IsNullOrEmpty(pair.Value.Title))
                    {
                        return pair.Key.ToString();
                    }
                    else
                    {
                        return pair.Value.Title;
                    }
                }));
        }

        public IObservable<int> Floor()
        {
            return Observable.Merge(
                metaSubject.Select(meta => meta == null ? 0 : meta.Points[meta.StartTourPointId].FloorId),
                floorSubject
            );
        }

        public void SetFloor(int floor)
        {
            floorSubject.OnNext(floor);
        }

        public void Done()
        {
            metaSubject.OnNext(null);
            disposable.Clear();
        }
    }
}
