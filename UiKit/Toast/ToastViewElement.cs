/*
 * Shows one toast on screen. Set fills the parts from a Toast and hides those with no value; Show
 * fades in, waits, then calls Hide; Hide fades out and raises onHide. A single
 * CancellationTokenSource that is never replaced ties these steps together: cancelling it ends any
 * pending fade or wait silently, without raising onHide.
 */
using System;
using System.Threading;
using Core.Utils;
using Cysharp.Threading.Tasks;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Toast
{
	[RequireComponent(typeof(CanvasGroup), typeof(Image))]
	public class ToastViewElement : SortableComponent
	{
		private const float FadeDuration = 0.3F;

		public event Action<ToastViewElement> onHide;

		[Header("Nested components")] 
		[SerializeField] 
		private Image image;

		[SerializeField] 
		private GameObject imageContainer;

		[SerializeField] 
		private TextMeshProUGUI text;

		[SerializeField] 
		private GameObject buttonContainer;

		[SerializeField] 
		private Button button;

		[SerializeField] 
		private TextMeshProUGUI buttonTitle;

		[SerializeField] 
		private Image background;

		[SerializeField] 
		private CanvasGroup canvasGroup;

		[Header("Colors")] 
		[SerializeField] 
		private Color infoColor;

		[SerializeField] 
		private Color errorColor;

		/// <summary>
		/// Once cancelled, this source stays cancelled; ToastView destroys each element after it is
		/// hidden or torn down.
		/// </summary>
		private readonly CancellationTokenSource cts = new CancellationTokenSource();

		public void Set(Toast toast)
		{
			canvasGroup.alpha = 0;
			imageContainer.SetActive(
				SetValueOrDisable<Image, Sprite>(image, toast.icon, (obj, val) => obj.sprite = val));

			SetValueOrDisable<TextMeshProUGUI, string>(text, toast.text, (obj, val) => obj.text = val);

			buttonContainer.SetActive(
				SetValueOrDisable<TextMeshProUGUI, string>(buttonTitle, toast.buttonText, (obj, val) => obj.text = val));
			SetValueOrDisable<Button, Action<System.Action>>(button, toast.buttonAction,
				(obj, val) =>
				{
					// Take(1) makes only the first click run the action. The action is given Hide,
					// so it can close this toast.
					obj.OnClickAsObservable().Take(1).Subscribe(unit => toast.buttonAction(Hide));
				});
			
			switch (toast.type)
			{
				case Toast.Type.INFO:
					background.color = infoColor;
					break;
				case Toast.Type.ERROR:
					background.color = errorColor;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public async void Show(float durationInSec)
		{
			// The clamp keeps the wait non-negative. For 2 seconds, the fade-in takes 0.3 and the
			// wait 1.7 before Hide; for 0.1, the duration becomes 0.3 and the wait zero.
			if (durationInSec < FadeDuration)
				durationInSec = FadeDuration;
			try
			{
				await Tween.DoInOutCubicFloat(val => { canvasGroup.alpha = val; }, 0F, 1F, FadeDuration, cts.Token);
				await UniTask.Delay(TimeSpan.FromSeconds(durationInSec - FadeDuration),
					cancellationToken: cts.Token);
			}
			catch (OperationCanceledException)
			{
				// Cancellation, from ImmediatelyHide or a finished Hide, ends the method here
				// without calling Hide.
				return;
			}

			Hide();
		}

		public async void Hide()
		{
			try
			{
				await Tween.DoInOutCubicFloat(val => { canvasGroup.alpha = val; }, 1F, 0F, FadeDuration, cts.Token);
			}
			catch (OperationCanceledException)
			{
				return;
			}

			// Cancelling after the fade stops a Show that is still waiting, for example when the
			// button closed the toast early, so that Show does not start a second Hide.
			cts.Cancel();
			onHide?.Invoke(this);
		}

		public void ImmediatelyHide()
		{
			cts.Cancel();
		}

		private static bool SetValueOrDisable<T, TR>(T target, TR value, Action<T, TR> setter)
			where T : MonoBehaviour
		{
			// Returns whether the value was set; callers use the result to show or hide the
			// surrounding container.
			if (value == null)
			{
				target.gameObject.SetActive(false);
				return false;
			}

			target.gameObject.SetActive(true);
			setter(target, value);
			return true;
		}
	}
}
