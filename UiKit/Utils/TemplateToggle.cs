/*
 * Shows a boolean as one of two sprites and, when a text is assigned, as one of two localized
 * labels, each optionally upper-cased.
 */
using Domain.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Utils
{
	public class TemplateToggle : MonoBehaviour
	{
		[SerializeField] private Image image;
		[SerializeField] private Sprite trueImage;
		[SerializeField] private Sprite falseImage;
		[SerializeField] private TextMeshProUGUI text;

		[SerializeField] private R trueLocalization;
		[SerializeField] private bool trueCaps;
		[SerializeField] private R falseLocalization;
		[SerializeField] private bool falseCaps;

		public void SetValue(bool value)
		{
			image.sprite = value ? trueImage : falseImage;
			// The label is optional; without one, only the sprite changes.
			if (text != null)
			{
				string localization;
				if (value)
				{
					localization = Localization.Localized(trueLocalization);
					if (trueCaps)
					{
						// ToUpper follows the current culture's casing rules.
						localization = localization.ToUpper();
					}
				}
				else
				{
					localization = Localization.Localized(falseLocalization);
					if (falseCaps)
					{
						localization = localization.ToUpper();
					}
				}

				text.text = localization;
			}
		}
	}
}
