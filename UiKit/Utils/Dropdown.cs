using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace UiKit.Utils
{
	/// <summary>
	/// Dropdown over a TextMesh Pro dropdown; OnValueChanged reports the chosen index, whether the user or the
	/// code changed it.
	/// </summary>
	public class Dropdown : MonoBehaviour
	{
		[SerializeField] private TMP_Dropdown dropdown;

		public event Action<int> OnValueChanged;

		/// <summary>
		/// Replacing the options keeps the same list instance, so the setter's items are found by IndexOf
		/// through the getter.
		/// </summary>
		public List<TMP_Dropdown.OptionData> Options
		{
			get => dropdown.options;
			set
			{
				dropdown.ClearOptions();
				dropdown.AddOptions(value);
			}
		}

		public int Value
		{
			get => dropdown.value;
			set => dropdown.value = value;
		}

		private void Awake()
		{
			dropdown.onValueChanged.AddListener(ValueChanged);
		}

		private void OnDestroy()
		{
			dropdown.onValueChanged.RemoveListener(ValueChanged);
		}

		private void ValueChanged(int index)
		{
			OnValueChanged?.Invoke(index);
		}
	}
}
