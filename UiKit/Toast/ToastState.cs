using UiKit.Base;

namespace UiKit.Toast
{
	/// <summary>
	/// A null Toast means nothing to show.
	/// </summary>
	public class ToastState : IState
	{
		public readonly Toast Toast;

		public ToastState(Toast toast)
		{
			this.Toast = toast;
		}
	}
}
