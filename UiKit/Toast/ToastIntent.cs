/*
 * The only request a toast view sends; a null toast clears the current state.
 */
using UiKit.Base;

namespace UiKit.Toast
{
	public abstract class ToastIntent : IIntent
	{
		public class ShowToast : ToastIntent
		{
			public readonly Toast Toast;

			public ShowToast(Toast toast)
			{
				Toast = toast;
			}
		}
	}
}
