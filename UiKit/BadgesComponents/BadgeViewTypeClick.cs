/*
 * Describes what a badge click asked for as a small class hierarchy, so a listener can branch on
 * the runtime type. The base holds the badge id, and each nested subclass names one action.
 * EstateClick adds the shown title, and LaunchTour keeps the whole TourBadge.
 */
using Domain.Entities;

namespace UiKit.BadgesComponents
{
    public class BadgeViewTypeClick
    {
        public readonly int Id;

        public BadgeViewTypeClick(int id)
        {
            Id = id;
        }

        public class EstateClick : BadgeViewTypeClick
        {
            public readonly string Title;

            public EstateClick(int id, string title) : base(id)
            {
                Title = title;
            }
        }

        public class LaunchTour : BadgeViewTypeClick
        {
            public readonly TourBadge TourBadge;

            /// <summary>
            /// The id comes from the tour badge itself, so Id and TourBadge.Id always match for
            /// this click.
            /// </summary>
            public LaunchTour(TourBadge tourBadge) : base(tourBadge.Id)
            {
                TourBadge = tourBadge;
            }
        }

        public class DownloadTour : BadgeViewTypeClick
        {
            public DownloadTour(int id) : base(id)
            {
            }
        }

        public class DeleteTour : BadgeViewTypeClick
        {
            public DeleteTour(int id) : base(id)
            {
            }
        }

        public class CancelAndDeleteTour : BadgeViewTypeClick
        {
            public CancelAndDeleteTour(int id) : base(id)
            {
            }
        }

        public class PauseTour : BadgeViewTypeClick
        {
            public PauseTour(int id) : base(id)
            {
            }
        }

        public class UpdateTour : BadgeViewTypeClick
        {
            public UpdateTour(int id) : base(id)
            {
            }
        }
    }
}
