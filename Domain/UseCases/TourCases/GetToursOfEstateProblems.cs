/*
 * GetToursOfEstateProblems is the base type for estate tour-listing problems; EstateIsEmpty is one
 * such case.
 */
namespace Domain.UseCases.TourCases {
    public abstract class GetToursOfEstateProblems {
        protected GetToursOfEstateProblems() { }

        public class EstateIsEmpty : GetToursOfEstateProblems { }
    }
}
