/*
 * Keeps an XR interactable's collider list in step with tour launches and overlay elements. When a
 * tour starts playing, the list is rebuilt from the object's child colliders, and when it stops,
 * the list is emptied. Each change of overlay elements adds their non-null colliders without
 * duplicates. Every list change disables the component after 0.1 s and re-enables it after 0.5 s.
 */
using App.VR;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Overlay;
using UniRx;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using Zenject;

namespace App.VR
{
    [DisallowMultipleComponent]
    public class XRTourInteractable : XRBaseInteractable
    {
        [Inject] private GetLaunchedTour getLaunchedTour;
        [Inject] private IOverlayInteractor overlayInteractor;

        private void Start()
        {
            // AddTo(this) disposes the subscription when this component's GameObject is destroyed.
            getLaunchedTour
                .Observe()
                .Subscribe(status =>
                {
                    // The collider list is rebuilt from child colliders on each launch so
                    // colliders from the last tour do not stay.
                    if (status is TourLaunchStatus.Playing)
                    {
                        colliders.Clear();
                        AddColliders(gameObject.GetComponentsInChildren<Collider>());
                    }

                    if (status is TourLaunchStatus.Stopping)
                    {
                        // Stopping only empties the list, so the disable and re-enable cycle still
                        // runs to refresh the empty set.
                        colliders.Clear();
                        FixUnityBug();
                    }
                }).AddTo(this);

            overlayInteractor
                .ChangeOverlayElementsAsObservable()
                .Subscribe(elements =>
                {
                    // A null dictionary is ignored, and colliders added from earlier overlay sets
                    // stay in the list.
                    if (elements != null)
                    {
                        var collidersList = GetCollidersFromOverlays(elements);
                        AddColliders(collidersList);
                    }
                }).AddTo(this);
        }

        /// <summary>
        /// Lazy iterator; it runs only when AddColliders enumerates it.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Collider> GetCollidersFromOverlays(System.Collections.Generic.Dictionary<string, IOverlayElement> elements)
        {
            foreach (var overlayElement in elements.Values)
            {
                if(overlayElement.Collider != null)
                {
                    yield return overlayElement.Collider;
                }
            }
        }

        /// <summary>
        /// Contains keeps each collider once, and the refresh runs even when nothing new was added.
        /// </summary>
        public void AddColliders(System.Collections.Generic.IEnumerable<Collider> list)
        {
            foreach (var col in list)
            {
                if (!colliders.Contains(col))
                    colliders.Add(col);
            }

            // Disabling then re-enabling the interactable after the collider list changes; the
            // interaction toolkit reads colliders when it is enabled.
            FixUnityBug();
        }

        private void FixUnityBug()
        {
            // Timings: off at 0.1 s, back on at 0.5 s.
            Invoke(nameof(Hide), 0.1f);
            Invoke(nameof(Show), 0.5f);
        }

        private void Hide()
        {
            enabled = false;
        }
        private void Show()
        {
            enabled = true;
        }
    }
}
