/*
 * Connected loading view whose close click does nothing.
 */
using UiKit.Connected;

namespace App.Ui.Loading
{
    public class LoadingConnectedView : ConnectedView
    {
        public override void ClickClose()
        {
        }
    }
}
