/*
 * Lobby navigation: shows or hides BaseView windows by type and switches between the settings,
 * download manager and auth windows. It also launches a tour by id or badge and quits the
 * application.
 */
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Navigator
{
    public interface ILobbyNavigator
    {
        void ShowWindow<T>() where T : BaseView;
        void HideWindowOrPanel<T>() where T : BaseView;
        void SwitchWindowsSettingsToDownloadManager();
        void SwitchWindowsDownloadManagerToSettings();
        void SwitchWindowsSettingsToAuth();
        void LaunchTour(int tourId);
        void LaunchTour(TourBadge tour);

        void ApplicationQuit();
    }
}
