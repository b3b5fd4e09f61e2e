/*
 * Write-only text setter that forwards to one TextMeshPro label.
 */
using TMPro;
using UnityEngine;

namespace UiKit.Utils
{
	public class TooltipView : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI text;
		
		public string Text { set => text.text = value; }
	}
}
