using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Action;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Navigator
{
    /// <summary>
    /// Shows the lobby while no tour plays, the loading navigator while one launches and the tour
    /// player while it plays; only the shown navigator's object is active.
    /// </summary>
    public class RootNavigator : MonoBehaviour
    {
        [SerializeField] private LobbyNavigator lobby;
        [SerializeField] private LoadingNavigator loading;
        [SerializeField] private TourPlayerNavigator tourPlayer;

        [Inject] private GetLaunchedTour getLaunchedTour;
        [Inject] private LaunchTour launchTour;
        [Inject] private IActionTourInteractor actionTour;

        private BaseView current;
        private LaunchIntent pending;

        private void Start()
        {
            actionTour.LauchTourAsObservable().Subscribe(intent => pending = intent).AddTo(this);
            getLaunchedTour.Observe().Subscribe(Navigate).AddTo(this);
        }

        private void Navigate(TourLaunchStatus status)
        {
            // A tour action asks for its tour before stopping the current one; it launches once
            // the stop is done, a frame later so every observer sees the stop first.
            if (status is TourLaunchStatus.NothingIsHappening && pending != null)
            {
                var intent = pending;
                pending = null;
                Observable.NextFrame().Subscribe(_ => launchTour.Execute(intent.id,
                    Configuration.Value<int>(Cfg.TargetCubemapFaceResolution), intent.startPoint)).AddTo(this);
            }
            BaseView next = status switch
            {
                TourLaunchStatus.GettingMeta or TourLaunchStatus.Launching => loading,
                TourLaunchStatus.Playing => tourPlayer,
                TourLaunchStatus.Stopping => current,
                _ => lobby
            };
            if (next == current) return;
            current = next;
            lobby.gameObject.SetActive(next == lobby);
            loading.gameObject.SetActive(next == loading);
            tourPlayer.gameObject.SetActive(next == tourPlayer);
            next.Show();
        }
    }
}
