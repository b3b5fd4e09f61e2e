/*
 * Button handler that activates the show list and then deactivates the hide list. An object in
 * both lists ends up inactive, because hiding runs last.
 */
using UnityEngine;

namespace UiKit.Utils
{
	public class ShowHideObjOnClick : MonoBehaviour
	{
		[SerializeField] private GameObject[] show;
		[SerializeField] private GameObject[] hide;

		public void Click()
		{
			foreach (var obj in show)
			{
				obj.SetActive(true);
			}
			foreach (var obj in hide)
			{
				obj.SetActive(false);
			}
		}
	}
}
