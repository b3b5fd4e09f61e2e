/*
 * Drives one row of the download manager list. It shows a tour's title, size text and buttons for
 * one of three states: downloading, offline, or update available. It also keeps the shown
 * TourBadge, so the main and additional click handlers can publish that tour's id on two separate
 * observables. Each setter returns early when the new badge matches the stored one, so repeated
 * identical updates leave the widgets untouched. Reset clears the stored badge, so clicks publish
 * nothing and the next setter always redraws.
 */
using System;
using Domain.Entities;
using TMPro;
using UiKit.BadgesComponents;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = System.Object;

namespace UiKit.DownloadManager
{
    public class DownloadManagerElementUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI sizeText;
        [SerializeField] private GameObject deleteButton;
        [SerializeField] private GameObject updateButton;
        [SerializeField] private GameObject pauseButton;
        [SerializeField] private Image processImageOnPause;
        [SerializeField] private GameObject resumeButton;
        [SerializeField] private Image processImageOnResume;
        [SerializeField] private GameObject border;
        [SerializeField] private GameObject bigBorder;

        /// <summary>
        /// Emits the stored tour's id each time MainClick runs; additionalSubject is fed the same
        /// way by AdditionalClick.
        /// </summary>
        private readonly Subject<int> mainSubject = new Subject<int>();
        private readonly Subject<int> additionalSubject = new Subject<int>();

        /// <summary>
        /// Null until a setter runs or after Reset; while null, both click handlers emit nothing
        /// and the next setter skips its equality check.
        /// </summary>
        private TourBadge? tour;

        public IObservable<int> MainObserve()
        {
            return mainSubject;
        }

        public IObservable<int> AdditionalObserve()
        {
            return additionalSubject;
        }
        
        public void MainClick()
        {
            if (tour.HasValue)
            {
                mainSubject.OnNext(tour.Value.Id);
            }
        }
        
        public void AdditionalClick()
        {
            if (tour.HasValue)
            {
                additionalSubject.OnNext(tour.Value.Id);
            }
        }

        public void Reset()
        {
            tour = null;
        }

        /// <summary>
        /// Exactly one of the two borders is visible: true shows border, false shows bigBorder.
        /// </summary>
        public void SetActiveBorder(bool active)
        {
            border.SetActive(active);
            bigBorder.SetActive(!active);
        }

        public void SetDownloadingTour(TourBadge tourStatus)
        {
            if (tour != null)
            {
                // Skips the redraw only when both the badge and its persistence status compare
                // equal to the stored ones; SetUpdateTour compares the badge alone.
                if (tour.Value.Equals(tourStatus) && tour.Value.PersistenceStatus.Equals(tourStatus.PersistenceStatus))
                {
                    return;
                }
            }
            
            tour = tourStatus;
            titleText.text = tourStatus.Title;
            deleteButton.SetActive(true);
            updateButton.SetActive(false);
            
            // An Online status shows the resume button. Downloading, or Order with some bytes
            // already fetched, shows the pause button. Order with zero bytes shows neither.
            var isOnResume = tourStatus.PersistenceStatus is TourPersistenceStatus.Online;
            resumeButton.SetActive(isOnResume);
            var isOnPause = tourStatus.PersistenceStatus is TourPersistenceStatus.Downloading ||
                            tourStatus.PersistenceStatus is TourPersistenceStatus.Order &&
                            tourStatus.PersistenceStatus.DownloadedBytes > 0;
            pauseButton.SetActive(isOnPause);

            var totalTourSizeInBytes = TourStatusBadge.GetTourSizeInBytes(tourStatus.PersistenceStatus);
            var progress = TourStatusBadge.GetProgress(tourStatus.PersistenceStatus);
            // FloorToInt rounds down, so a progress of 0.456 reads 45% and 0.999 reads 99%, never
            // 100% before completion.
            var percents = Mathf.FloorToInt(100 * progress);
            sizeText.text =
                $"{percents}% ({TourSize.SizeToString(tourStatus.PersistenceStatus.DownloadedBytes)} of {TourSize.SizeToString(totalTourSizeInBytes)})";

            // Only the fill image of the visible button is updated; the other image keeps whatever
            // fill it last had.
            if (isOnResume)
            {
                processImageOnResume.fillAmount = progress;
            }
            else if (isOnPause)
            {
                processImageOnPause.fillAmount = progress;
            }
        }

        public void SetOfflineTour(TourBadge tourStatus)
        {
            if (tour != null)
            {
                if (tour.Value.Equals(tourStatus) && tour.Value.PersistenceStatus.Equals(tourStatus.PersistenceStatus))
                {
                    return;
                }
            }
            
            tour = tourStatus;
            titleText.text = tourStatus.Title;
            deleteButton.SetActive(true);
            updateButton.SetActive(false);
            pauseButton.SetActive(false);
            resumeButton.SetActive(false);
            // Offline rows show only the downloaded size, with no percentage.
            sizeText.text = TourSize.SizeToString(tourStatus.PersistenceStatus.DownloadedBytes);
        }

        public void SetUpdateTour(TourBadge tourStatus)
        {
            if (tour != null)
            {
                if (tour.Value.Equals(tourStatus))
                {
                    return;
                }
            }
            tour = tourStatus;
            titleText.text = tourStatus.Title;
            deleteButton.SetActive(false);
            updateButton.SetActive(true);
            pauseButton.SetActive(false);
            resumeButton.SetActive(false);
            // Shows the size the tour will have after updating, read from its Deprecated status.
            sizeText.text = TourSize.SizeToString(
                (tourStatus.PersistenceStatus as TourPersistenceStatus.Deprecated).TargetSizeAfterUpdate);
        }
    }
}
