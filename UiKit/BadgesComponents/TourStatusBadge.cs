/*
 * Picks which tour control to show (download, resume, pause or update) from a tour's persistence
 * status and fills the matching progress image. BindTourBadge stores the tour and switches on its
 * status, and ShowObj hides all four buttons before turning on the chosen ones. The click handlers
 * read the stored tour and push their intents through the owning TourBadgeView's SubjectClick, so
 * they act only between a bind and the next Unbind. The static helpers turn downloaded and maximum
 * bytes into a fill amount from 0 to 1.
 */
using Domain.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.BadgesComponents
{
	public class TourStatusBadge: MonoBehaviour
	{
		[SerializeField] private TourBadgeView tourBadgeView;
        [SerializeField] private GameObject downloadButton;
        [SerializeField] private GameObject resumeButton;
        [SerializeField] private GameObject pauseButton;
        [SerializeField] private GameObject updateButton;
        [SerializeField] private Image processPause;
        [SerializeField] private Image processResume;

        /// <summary>
        /// The bound tour, or null when nothing is bound. BindTourBadge compares against it and
        /// every click handler reads it.
        /// </summary>
        private TourBadge? tour;

        public void BindTourBadge(TourBadge model)
        {
            // Skips the rebuild when the same tour and status are bound again, so unchanged
            // statuses do not reset the controls.
            if (tour.HasValue)
            {
                if (tour.Value.Equals(model) && Equals(tour.Value.PersistenceStatus, model.PersistenceStatus))
                {
                    return;
                }
            }
            // The tour is stored before the switch, so a status that matches no case still
            // replaces the tour while the buttons stay as they were.
            tour = model;
            switch (model.PersistenceStatus)
            {
                case TourPersistenceStatus.Deprecated _:
                    ShowObj(updateButton);
                    break;
                case TourPersistenceStatus.DeleteOrder _:
                case TourPersistenceStatus.Deleting _:
                case TourPersistenceStatus.Offline _:
                case TourPersistenceStatus.Crash _:
                    // These statuses show no control button at all.
                    ShowObj();
                    break;
                case TourPersistenceStatus.Downloading _:
                case TourPersistenceStatus.Order _:
                    ShowObj(pauseButton);
                    // Downloading and Order both carry MaxBytes, so the pause ring shows real
                    // progress. Other statuses would give a fill of 0.
                    processPause.fillAmount = GetProgress(model.PersistenceStatus);
                    break;
                // An online tour with some bytes already downloaded shows resume together with its
                // partial progress.
                case TourPersistenceStatus.Online _ when model.PersistenceStatus.DownloadedBytes > 0:
                    ShowObj(resumeButton);
                    processResume.fillAmount = GetProgress(model.PersistenceStatus);
                    break;
                case TourPersistenceStatus.Online _ when model.PersistenceStatus.DownloadedBytes == 0:
                    ShowObj(downloadButton);
                    break;
            }
        }

        /// <summary>
        /// Every button is hidden first, so only the ones passed in end up shown. Called with no
        /// arguments, it leaves all four hidden.
        /// </summary>
        private void ShowObj(params GameObject[] objs)
        {
            downloadButton.SetActive(false);
            resumeButton.SetActive(false);
            pauseButton.SetActive(false);
            updateButton.SetActive(false);
            foreach (GameObject obj in objs)
            {
                obj.SetActive(true);
            }
        }
        
        public static long GetTourSizeInBytes(TourPersistenceStatus status)
        {
            // Only these statuses carry a size. Any other status returns 0, which GetProgress
            // treats as no progress.
            switch (status)
            {
                case TourPersistenceStatus.Online online:
                    return online.MaxBytes;
                case TourPersistenceStatus.Order order:
                    return order.MaxBytes;
                case TourPersistenceStatus.Downloading downloading:
                    return downloading.MaxBytes;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// This gives the fill amount for processPause and processResume. With the integer percent,
        /// 999 of 1000 bytes gives 99 and then 0.99, not 0.999. 2500 of 1000 gives 2.5, which is
        /// clamped to 1.
        /// </summary>
        public static float GetProgress(TourPersistenceStatus status)
        {
            var tourSizeInBytes = GetTourSizeInBytes(status);
            if (tourSizeInBytes == 0) 
                return 0;
            // Integer percent first, so 150 of 1000 bytes gives 15, then 0.15. Anything outside 0
            // to 1 is clamped.
            return Mathf.Clamp((100 * status.DownloadedBytes / tourSizeInBytes) / 100f, 0, 1);
        }

        public void Unbind()
        {
            // After unbinding, the click handlers emit nothing until a tour is bound again.
            tour = null;
        }

		public void ShowClick()
		{
			if(tour.HasValue)
				tourBadgeView.SubjectClick.OnNext(new BadgeViewTypeClick.LaunchTour(tour.Value));
		}

		public void DownloadClick()
		{
			if(tour.HasValue)
				tourBadgeView.SubjectClick.OnNext(new BadgeViewTypeClick.DownloadTour(tour.Value.Id));
		}

		public void DeleteClick()
		{
			if(tour.HasValue)
				tourBadgeView.SubjectClick.OnNext(new BadgeViewTypeClick.DeleteTour(tour.Value.Id));
		}

        public void CancelAndDeleteClick()
        {
            if (tour.HasValue)
                tourBadgeView.SubjectClick.OnNext(new BadgeViewTypeClick.CancelAndDeleteTour(tour.Value.Id));
        }
		
		public void PauseClick()
		{
			if(tour.HasValue)
				tourBadgeView.SubjectClick.OnNext(new BadgeViewTypeClick.PauseTour(tour.Value.Id));
		}

		public void UpdateClick()
		{
			if(tour.HasValue)
				tourBadgeView.SubjectClick.OnNext(new BadgeViewTypeClick.UpdateTour(tour.Value.Id));
		}
	}
}
