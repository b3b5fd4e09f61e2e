/*
 * Displays the minimap for the presenter's current state and sends floor picks and expand or fold
 * clicks to the presenter as intents. Render hides the map when there is no usable state, then
 * sets the type markers and the floor list and awaits the texture. A render whose state was
 * replaced during the wait stops there. Otherwise the map is shown only if the loaded image has a
 * non-zero size, which also becomes the marker's basis.
 */
using System;
using Cysharp.Threading.Tasks;
using UiKit.Base;
using UiKit.MinimapMarker;
using Core.Utils.TourMetaDataDeserializing;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Minimap
{
    public class MinimapView : BaseView
    {
        [SerializeField] private FloorSelector floorSelector;

        [SerializeField] private MinimapSizeControl view;

        [SerializeField] private GameObject minimapObj;
        [SerializeField] private GameObject smallTypeObj;
        [SerializeField] private GameObject largeTypeObj;

        [SerializeField] private Marker marker;

        [Inject] private MinimapPresenter minimapPresenter;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public override void Show()
        {
            Subscribe(minimapPresenter.State);

            floorSelector.DidSelect
                .Subscribe(i => minimapPresenter.Dispatch(new MinimapIntent.ChangeFloor(i)))
                .AddTo(disposable);
        }

        public override void Hide()
        {
            Unsubscribe();
            // Hide also releases the preview that the size control holds in the use case's cache.
            view.ClearCacheTexture();
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe([NotNull] IObservable<MinimapState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        protected async void Render([CanBeNull] MinimapState state)
        {
            if (state == null || !state.ShowMinimap)
            {
                minimapObj.SetActive(false);
                return;
            }

            minimapObj.SetActive(true);

            // The type objects are optional; both must be assigned before either is toggled.
            if (smallTypeObj != null && largeTypeObj != null)
            {
                smallTypeObj.SetActive(state.ImageType == MinimapImageType.Small);
                largeTypeObj.SetActive(state.ImageType == MinimapImageType.Large);
            }

            floorSelector.SetFloors(state.Floors);
            await view.SetTexture(state.ImageUri);

            // Reference check: a newer state arrived during the load, and its own Render now owns
            // the view.
            if (state != minimapPresenter.State.Value)
                return;

            // A null texture sets both sizes to 0, which hides the map here.
            if (view.Size.x < float.Epsilon || view.Size.y < float.Epsilon)
            {
                minimapObj.SetActive(false);
            }
            else
            {
                minimapObj.SetActive(true);

                if (marker != null)
                    marker.SetBasis(view.Size);
            }
        }

        public void ClickExpand()
        {
            minimapPresenter.Dispatch(new MinimapIntent.ChangeType(MinimapImageType.Large));
        }

        public void ClickFold()
        {
            minimapPresenter.Dispatch(new MinimapIntent.ChangeType(MinimapImageType.Small));
        }
    }
}
