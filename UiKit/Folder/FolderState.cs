/*
 * Snapshots of the folder screen that the presenter replaces on each change through static factory
 * methods, each built from the previous state. Estates, tour ids and a dictionary of tour badges
 * by id carry from state to state. The main constructor joins tour ids with badges into the Tours
 * array or sets ProblemTour. The loading constructor keeps only the badges, toast and back title.
 */
using System.Collections.Generic;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace UiKit.Folder
{
    public class FolderState : IState
    {
        public readonly Estate[] Estates;
        /// <summary>
        /// Kept private; views read Tours, which pairs each id with its badge in id order.
        /// </summary>
        private readonly int[] toursId;
        private readonly Dictionary<int, TourBadge> toursStatus;
    
        public readonly TourBadge[] Tours;
    
        public readonly string BackTitle;
        public readonly bool IsLoading;
        public readonly string ProblemEstate;
        public readonly string ProblemTour;
        public readonly string Toast;
        public readonly bool Auth;

        /// <summary>
        /// Used for empty and loading states: IsLoading is true, Estates and Tours stay null, and
        /// ProblemTour is not set.
        /// </summary>
        private FolderState(Dictionary<int, TourBadge> toursStatus = null,
            string toast = null,
            string backTitle = null)
        {
            IsLoading = true;
            this.toursStatus = toursStatus;
            Toast = toast;
            BackTitle = backTitle;
        }

        private FolderState(
            Estate[] estates, 
            int[] toursId, 
            Dictionary<int, TourBadge> toursStatus,
            string backTitle,
            bool isLoading,
            string problemEstate,
            string toast,
            bool auth)
        {
            Estates = estates;
            BackTitle = backTitle;
            IsLoading = isLoading;
            ProblemEstate = problemEstate;
            Toast = toast;
            Auth = auth;
            
            this.toursId = toursId;
            this.toursStatus = toursStatus;

            // Null ids come from loading states and from an empty estate, and give the
            // display-error text. With ids present but no badges yet, the no-tours text is set.
            if (toursId == null)
            {
                ProblemTour = Localization.Localized(R.SOMETHING_GOES_WRONG_FOR_DISPLAY_TOURS);
                return;
            }
            
            if (toursStatus == null)
            {
                ProblemTour = Localization.Localized(R.NO_TOURS_FOR_DISPLAY);
                return;
            }
            
            // If any id has no badge yet, Tours is left null and ProblemTour is set. For example,
            // ids [3, 7] with only badge 3 give a problem and no Tours array.
            Tours = new TourBadge[toursId.Length];
            for (int i = 0; i < toursId.Length; i++)
            {
                if (toursStatus.TryGetValue(toursId[i], out var status))
                {
                    Tours[i] = status;
                }
                else
                {
                    Tours = null;
                    ProblemTour = Localization.Localized(R.NO_TOURS_FOR_DISPLAY);
                    return;
                }
            }
        }

        public static FolderState CreateEmptyState()
        {
            return new FolderState();
        }

        public static FolderState CreateLoadingState(FolderState state,
            string toast = null,
            string backTitle = null)
        {
            // Only the badge dictionary survives a loading state, so badges received earlier are
            // kept when the list reloads.
            return new FolderState(state.toursStatus, toast, backTitle);
        }

        public static FolderState ChangeEstates(FolderState state, Estate[] estates)
        {
            // Clears the loading, problem, toast and auth fields; tour ids and badges carry over.
            return new FolderState(estates, 
                state.toursId,
                state.toursStatus,
                state.BackTitle, 
                false, null, null, false);
        }

        public static FolderState EstatesProblem(
            FolderState state, 
            Estate[] estates, 
            string problem,
            string toast,
            bool auth)
        {
            return new FolderState(estates, 
                state.toursId, 
                state.toursStatus,
                state.BackTitle, 
                false, 
                problem,
                toast,
                auth);
        }

        public static FolderState ChangeTours(FolderState state, int[] toursId)
        {
            // Keeps estates, the estate problem and auth, but drops any toast.
            return new FolderState(state.Estates, 
                toursId,
                state.toursStatus,
                state.BackTitle, 
                false, state.ProblemEstate, null, state.Auth);
        }

        public static FolderState TourStatusChanged(FolderState state, TourBadge change)
        {
            // The given state's dictionary is reused and updated in place, so the previous state
            // and the new one share it. A new dictionary is made only when there was none.
            Dictionary<int, TourBadge> changed = state.toursStatus ?? new Dictionary<int, TourBadge>();
            if (changed.ContainsKey(change.Id))
            {
                changed[change.Id] = change;
            }
            else
            {
                changed.Add(change.Id, change);
            }
            
            // IsLoading carries over, so a badge change during loading keeps the loading flag.
            return new FolderState(state.Estates, state.toursId,
                changed, state.BackTitle, state.IsLoading, 
                state.ProblemEstate, null, state.Auth);
        }

        public static FolderState TourUnavailable(FolderState state, TourIsUnavailableForUser unavailableTour)
        {
            // As in TourStatusChanged, the shared dictionary is changed in place; removing an id
            // that is not present does nothing.
            Dictionary<int, TourBadge> removed = state.toursStatus ?? new Dictionary<int, TourBadge>();
            removed.Remove(unavailableTour.TourId);
            return new FolderState(state.Estates, state.toursId,
                removed, state.BackTitle, state.IsLoading, 
                state.ProblemEstate, null, state.Auth);
        }
    }
}
