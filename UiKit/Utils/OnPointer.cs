using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
	/// <summary>
	/// Reports the pointer entering (true) and leaving (false) its object.
	/// </summary>
	public class OnPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private readonly Subject<bool> pointer = new Subject<bool>();

		public IObservable<bool> PointerAsObservable => pointer;

		public void OnPointerEnter(PointerEventData eventData)
		{
			pointer.OnNext(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			pointer.OnNext(false);
		}
	}
}
