/*
 * Wraps the shared launch-by-id view for desktop. While the view is shown, the Enter input action
 * submits that view, and closing it asks the lobby navigator to hide this desktop window.
 */
using TMPro;
using UiKit.Connected;
using UiKit.LaunchById;
using UiKit.Navigator;
using UiKit.Settings;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Zenject;

namespace App.Ui.LaunchById
{
    public class LaunchByIdDesktopView : ConnectedView
    {
        [SerializeField] private TMP_InputField input;
        [SerializeField] private Button submitButton;
        [SerializeField] private LaunchByIdView view;
        [SerializeField] private InputActionReference actionEnter;
        
        [Inject] private ILobbyNavigator lobbyNavigator;
        
        public override void Show()
        {
            base.Show();
            // Show subscribes the handler and Hide removes it, so these calls must stay paired;
            // otherwise every extra Show would add another handler and one Enter press would
            // submit more than once.
            actionEnter.action.performed += ActionEnter;
            // Gives the text field focus so the user can type an id at once.
            input.Select();
        }

        public override void Hide()
        {
            base.Hide();
            actionEnter.action.performed -= ActionEnter;
        }

        private void ActionEnter(InputAction.CallbackContext obj)
        {
            view.Submit();
        }

        public override void ClickClose()
        {
            lobbyNavigator.HideWindowOrPanel<LaunchByIdDesktopView>();
        }
    }
}
