/*
 * Defines the messages the folder screen sends to its presenter, with one nested subclass per user
 * action. They all share the FolderIntent base, so they travel through a single intent stream, and
 * the presenter filters that stream by subclass. The refresh and Back intents carry no data.
 * ShowTours carries an estate id and title, and the download, delete, cancel, pause and update
 * intents carry only a tour id.
 */
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Folder
{
    public abstract class FolderIntent : IIntent
    {
        /// <summary>
        /// Protected, so the base itself cannot be created, only its subclasses.
        /// </summary>
        protected FolderIntent() { }

        public class RefreshPortfolioEstates : FolderIntent
        {
            public RefreshPortfolioEstates() { }
        }


        public class RefreshUserEstates : FolderIntent
        {
            public RefreshUserEstates() { }
        }

        public class ShowTours : FolderIntent
        {
            public readonly int EstateId;
            public readonly string EstateTitle;

            public ShowTours(int estateId, string estateTitle)
            {
                EstateId = estateId;
                EstateTitle = estateTitle;
            }
        
            /// <summary>
            /// Copies Id and Title from the estate, so the estate must not be null because its
            /// fields are read directly.
            /// </summary>
            public ShowTours(Estate estate)
            {
                EstateId = estate.Id;
                EstateTitle = estate.Title;
            }
        }

        public class Back : FolderIntent
        {
            public Back() { }
        }

        public class Download : FolderIntent
        {
            public readonly int TourId;

            public Download(int tourId)
            {
                TourId = tourId;
            }
        }
    
        public class Delete : FolderIntent
        {
            public readonly int TourId;

            public Delete(int tourId)
            {
                TourId = tourId;
            }
        }

        public class CancelAndDelete : FolderIntent
        {
            public readonly int TourId;
            public CancelAndDelete(int tourId)
            {
                TourId = tourId;
            }
        }

        public class Pause : FolderIntent
        {
            public readonly int TourId;
            public Pause(int tourId)
            {
                TourId = tourId;
            }
        }

        public class Update : FolderIntent
        {
            public readonly int TourId;

            public Update(int tourId)
            {
                TourId = tourId;
            }
        }
    }
}
