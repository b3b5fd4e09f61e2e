/*
 * Closing this connected settings view asks the injected lobby navigator to hide the window or
 * panel of this view's type.
 */
using UiKit.Connected;
using UiKit.Navigator;
using Zenject;

namespace UiKit.SettingsConnected
{
    public class SettingsConnectedView : ConnectedView
    {
        [Inject] private ILobbyNavigator lobbyNavigator;

        public override void ClickClose()
        {
            lobbyNavigator.HideWindowOrPanel<SettingsConnectedView>();
        }
    }
}
