/*
 * Runs tour and resolution requests one at a time: each waits in a queue until Ok releases the one
 * ahead of it.
 */
using System;
using System.Collections.Generic;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace SharedGateways
{
    public class ScheduleSystemImpl : IScheduleSystem
    {
        private readonly Queue<(TourBadge tour, int resolution)> queue = new Queue<(TourBadge, int)>();
        private readonly Subject<(TourBadge tour, int resolution)> subject = new Subject<(TourBadge tour, int resolution)>();

        public IObservable<(TourBadge tour, int resolution)> Schedule(TourBadge badge, int resolution)
        {
            var request = (badge, resolution);

            queue.Enqueue(request);

            // The first queued request emits at once; later ones wait for an equal tuple on the
            // subject, and Take(1) ends them after one match.
            return queue.Count == 1
                ? Observable.Return(request)
                : subject.Where(tuple => tuple.Equals(request)).Take(1);
        } 

        public void Ok()
        {
            // Ok must follow a started request, because Dequeue on an empty queue throws.
            queue.Dequeue();
            if (queue.Count == 0) 
                return;
            
            subject.OnNext(queue.Peek());
        }

        public void Retry(TourBadge badge, int resolution)
        {
            // The queue is not changed, so only a subscription still waiting for this exact pair
            // receives it.
            subject.OnNext((badge, resolution));
        }
    }
}
