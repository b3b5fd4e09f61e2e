using UiKit.Base;
using UiKit.Navigator;

namespace App.Ui.Navigator
{
    /// <summary>
    /// Loading navigator with no behaviour of its own; Show, Hide and close do nothing.
    /// </summary>
    public class LoadingNavigator : BaseView,ILoadingNavigator
    {
        public override void Show()
        {
            
        }

        public override void Hide()
        {
            
        }

        public override void ClickClose()
        {
            
        }
    }
}
