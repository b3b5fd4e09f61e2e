using TMPro;
using UiKit.Auth;
using UiKit.Connected;
using UnityEngine;
using UnityEngine.InputSystem;

namespace App.Ui.Auth
{
    /// <summary>
    /// Desktop sign-in window: Enter submits through the wrapped AuthView, which also closes it.
    /// </summary>
    public class AuthDesktopView : ConnectedView
    {
        [SerializeField] private TMP_InputField loginField;
        [SerializeField] private AuthView view;
        [SerializeField] private InputActionReference actionEnter;

        public override void Show()
        {
            base.Show();
            // Added on Show and removed on Hide, so Enter does not submit while the window is
            // hidden.
            actionEnter.action.performed += ActionEnter;
            // Focuses the login so it can be typed at once.
            loginField.Select();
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
            view.ClickClose();
        }
    }
}
