/*
 * A connected view whose close click does nothing.
 */
using UiKit.Connected;

namespace UiKit.ActionVideoConnected
{
    public class ActionVideoConnectedView : ConnectedView
    {
        public override void ClickClose()
        {
        }
    }
}
