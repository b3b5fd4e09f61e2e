/*
 * Turns tour launch status and the regular module's fade requests into cam box transitions,
 * published through a reactive property. Fetching meta fades cubemap to black, stopping and any
 * unlisted status fade black to cubemap, and launching leaves the state alone. Playing hooks the
 * module's fade event, and stopping unhooks it.
 */
using System;
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;

namespace UiKit.CamBox
{
    public class CamBoxInteractor : ICamBoxInteractor
    {
        private readonly ReactiveProperty<CamBoxState> state = new ReactiveProperty<CamBoxState>();
        private const float FadeInFadeOutDuration = 1f;
        
        public CamBoxInteractor(GetLaunchedTour launchedTour)
        {
            launchedTour.Observe().Subscribe(status =>
            {
                switch (status)
                {
                    case TourLaunchStatus.GettingMeta gettingMeta:
                        state.Value = new CamBoxState.TransactionState()
                        { 
                            From = CamBoxState.CamBoxEnum.Cubemap,
                            To = CamBoxState.CamBoxEnum.Black,
                            Duration = FadeInFadeOutDuration
                        };
                        break;
                    case TourLaunchStatus.Playing playing:
                        // From here until the Stopping status for the same tour object, fade
                        // requests from the module drive the state through OnFadeRequest.
                        playing.TourObject.GetModule<RegularModule>().FadeRequestEvent += OnFadeRequest;
                        break;
                    case TourLaunchStatus.Stopping stopping:
                        stopping.TourObject.GetModule<RegularModule>().FadeRequestEvent -= OnFadeRequest;
                        state.Value = new CamBoxState.TransactionState()
                        { 
                            From = CamBoxState.CamBoxEnum.Black,
                            To = CamBoxState.CamBoxEnum.Cubemap,
                            Duration = FadeInFadeOutDuration
                        };
                        break;
                    // Launching is matched on its own so it does not fall through to the default
                    // fade.
                    case TourLaunchStatus.Launching launching:
                        break;
                    default:
                        // Any other status, such as NothingIsHappening, fades from black back to
                        // cubemap.
                        state.Value = new CamBoxState.TransactionState()
                        { 
                            From = CamBoxState.CamBoxEnum.Black,
                            To = CamBoxState.CamBoxEnum.Cubemap,
                            Duration = FadeInFadeOutDuration
                        };
                        break;
                        
                }
            });
        }

        /// <summary>
        /// A fade-in goes from clear to black and a fade-out from black to clear, both over the
        /// requested duration. Example: IsFadeIn true with Duration 0.5 gives Clear to Black in
        /// half a second.
        /// </summary>
        public void OnFadeRequest(RegularModule.FadeRequest request)
        {
            state.Value = new CamBoxState.TransactionState()
            {
                From = request.IsFadeIn ? CamBoxState.CamBoxEnum.Clear : CamBoxState.CamBoxEnum.Black,
                To = request.IsFadeIn ? CamBoxState.CamBoxEnum.Black : CamBoxState.CamBoxEnum.Clear,
                Duration = request.Duration
            };
        }
        
        public IObservable<CamBoxState> ObserveState => state;
    }
}
