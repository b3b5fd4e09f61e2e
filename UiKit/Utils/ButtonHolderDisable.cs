using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
	/// <summary>
	/// Hides the target while the pointer is over the button. Disabled, it leaves the target shown and
	/// receives no pointer events.
	/// </summary>
	public class ButtonHolderDisable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private GameObject target;

		public void OnPointerEnter(PointerEventData eventData)
		{
			target.SetActive(false);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			target.SetActive(true);
		}

		private void OnDisable()
		{
			target.SetActive(true);
		}
	}
}
