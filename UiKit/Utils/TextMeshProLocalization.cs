/*
 * Sets the sibling text once from a localization key, optionally upper-cased, then destroys
 * itself, so later changes are not applied.
 */
using Domain.Entities;
using TMPro;
using UnityEngine;

namespace UiKit.Utils
{
	[RequireComponent(typeof(TextMeshProUGUI))]
	public class TextMeshProLocalization : MonoBehaviour
	{
		[SerializeField] private R value;
		[SerializeField] private bool caps;

		private void Awake()
		{
			var val = Localization.Localized(value);
			if (caps)
			{
				val = val.ToUpper();
			}

			GetComponent<TextMeshProUGUI>().text = val;
			Destroy(this);
		}
	}
}
