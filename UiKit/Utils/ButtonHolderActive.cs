using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
	/// <summary>
	/// Shows the target while the pointer is over the button. Disabled, it leaves the target hidden and
	/// receives no pointer events.
	/// </summary>
	public class ButtonHolderActive : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private GameObject target;

		public void OnPointerEnter(PointerEventData eventData)
		{
			target.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			target.SetActive(false);
		}

		private void OnDisable()
		{
			target.SetActive(false);
		}
	}
}
