using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
	/// <summary>
	/// Reports the pointer pressing (true) and releasing (false) its object.
	/// </summary>
	public class OnPointerUpDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		private readonly Subject<bool> pointer = new Subject<bool>();

		public IObservable<bool> PointerAsObservable()
		{
			return pointer;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			pointer.OnNext(true);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			pointer.OnNext(false);
		}
	}
}
