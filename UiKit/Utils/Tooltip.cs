/*
 * Shows the tooltip view while the pointer is over this object and hides it on exit. Its text
 * comes from a localization key at Start or from a SetText call.
 */
using Domain.Entities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
	public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private TooltipView view;
		[SerializeField] private R localization;

		public void OnPointerEnter(PointerEventData eventData)
		{
			view.gameObject.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			view.gameObject.SetActive(false);
		}

		private void Start()
		{
			// A SetText call made before Start is overwritten here by the serialized key.
			SetText(localization);
		}

		public void SetText(string text)
		{
			view.Text = text;
		}

		public void SetText(R localization)
		{
			view.Text = Localization.Localized(localization);
		}
	}
}
