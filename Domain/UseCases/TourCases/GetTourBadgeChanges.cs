/*
 * GetTourBadgeChanges follows every tour change together with that tour's availability for the
 * user. It emits the badge while the tour is available and a TourIsUnavailableForUser otherwise. A
 * newer change of the same tour id replaces the earlier availability subscription, so an outdated
 * badge is never emitted again.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace Domain.UseCases.TourCases {
    /// <summary>
    /// Left-side result naming the tour id that the user cannot access.
    /// </summary>
    public class TourIsUnavailableForUser {
        public int TourId;

        public TourIsUnavailableForUser(int tourId) {
            TourId = tourId;
        }
    }

    public class GetTourBadgeChanges {
        private readonly IToursRepository toursRepository;
        private readonly IHierarchyRepository hierarchyRepository;

        public GetTourBadgeChanges(IHierarchyRepository hierarchyRepository, IToursRepository toursRepository) {
            this.hierarchyRepository = hierarchyRepository;
            this.toursRepository = toursRepository;
        }

        public IObservable<Either<TourIsUnavailableForUser, TourBadge>> Observe() {
            // Keyed by badge id, so each tour keeps at most one live availability stream.
            return toursRepository.ObserveAnyTourChanged().SelectManyWithDiscarding(badge => badge.Id,
                badge => hierarchyRepository.IsAvailableForUser(badge.Id)
                    .Select(available => ToEither(badge, available)));
        }

        /// <summary>
        /// Every availability emission re-emits the same badge or unavailability, so availability
        /// flipping from true to false to true yields badge, unavailable, badge.
        /// </summary>
        private static Either<TourIsUnavailableForUser, TourBadge> ToEither(TourBadge badge, bool available) {
            if (!available) {
                return Either<TourIsUnavailableForUser, TourBadge>.From(new TourIsUnavailableForUser(badge.Id));
            }

            return Either<TourIsUnavailableForUser, TourBadge>.From(badge);
        }
    }
}
