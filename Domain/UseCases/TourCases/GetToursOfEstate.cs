/*
 * Looks up an estate's tour ids from the hierarchy and reports an empty estate as a problem rather
 * than an empty list.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace Domain.UseCases.TourCases
{
    public class GetToursOfEstate
    {
        private readonly IToursRepository repo;
        private readonly IHierarchyRepository hierarchy;

        public GetToursOfEstate(IToursRepository repo, IHierarchyRepository hierarchy)
        {
            this.repo = repo;
            this.hierarchy = hierarchy;
        }

        public IObservable<Either<GetToursOfEstateProblems, int[]>> Observe(int estateId)
        {
            // The property pattern fails on null as well as on zero length, so both become
            // EstateIsEmpty. For example, [7] passes through while [] does not.
            return hierarchy.GetTourIdsOfEstate(estateId).Select(tourIds => tourIds is {Length: >= 1}
                ? Either<GetToursOfEstateProblems, int[]>.From(tourIds)
                : Either<GetToursOfEstateProblems, int[]>.From(
                    new GetToursOfEstateProblems.EstateIsEmpty()));
        }
    }
}
