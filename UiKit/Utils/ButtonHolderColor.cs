using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UiKit.Utils
{
	/// <summary>
	/// Colours the button's image by the pointer: the pressed colour while held, the selected colour once
	/// released, and the usual colour again when the pointer leaves.
	/// </summary>
	public class ButtonHolderColor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		[SerializeField] private Image image;
		[SerializeField] private Color usualColor = Color.white;
		[SerializeField] private Color pressedColor = Color.white;
		[SerializeField] private Color selectedColor = Color.white;

		public void ChangeColors(Color usual, Color pressed, Color selected)
		{
			usualColor = usual;
			pressedColor = pressed;
			selectedColor = selected;
			image.color = usualColor;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			image.color = pressedColor;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			image.color = selectedColor;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			image.color = usualColor;
		}
	}
}
