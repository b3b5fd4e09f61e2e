using Domain.Entities;
using Domain.UseCases.CoreCases;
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

        private BaseView current;

        private void Start()
        {
            getLaunchedTour.Observe().Subscribe(Navigate).AddTo(this);
        }

        private void Navigate(TourLaunchStatus status)
        {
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
