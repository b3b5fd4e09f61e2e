/*
 * Navigation from the tour player back to the lobby.
 */
namespace UiKit.Navigator
{
    public interface ITourPlayerNavigator
    {
        void ToLobby();
    }
}
