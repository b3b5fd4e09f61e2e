/*
 * Plain data for one toast message, with factories for the two kinds. Error toasts default to the
 * 2-second duration and info toasts to the 5-second one.
 */
using System;
using UnityEngine;

namespace  UiKit.Toast
{
	public class Toast
	{
		public enum Type
		{
			INFO,
			ERROR
		}
		
		public const float Short = 2F;
		public const float Long = 5F;
		
		public Sprite icon;
		public string text;
		public string buttonText;
		/// <summary>
		/// Receives the element's hide action, so the handler can close the toast that was clicked.
		/// </summary>
		public Action<System.Action> buttonAction;
		public Type type;
		public float durationInSeconds = Short;

		public static Toast ErrorToast(string text, float durationInSec = Short)
		{
			return new Toast {text = text, type = Type.ERROR, durationInSeconds = durationInSec};
		}

		public static Toast InfoToast(string text, float durationInSec = Long)
		{
			return new Toast {text = text, type = Type.INFO, durationInSeconds = durationInSec};
		}
	}
}
