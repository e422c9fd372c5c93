// Stands in for the Unity engine: UnityEngine.UI controls (Button, Dropdown, InputField, ScrollRect); values kept, events fired.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public Image image { get; set; }
	}

	public class Button : Selectable
	{
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }
			public Sprite image { get; set; }
		}

		public class DropdownEvent : UnityEvent<int> { }

		int _value;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public Text captionText { get; set; }

		// As in Unity: setting the value refreshes the caption and fires onValueChanged when it changes.
		public int value
		{
			get { return _value; }
			set
			{
				if (value == _value || options.Count == 0) return;
				_value = Mathf.Clamp(value, 0, options.Count - 1);
				Refresh();
				onValueChanged.Invoke(_value);
			}
		}

		public void ClearOptions() { options.Clear(); _value = 0; Refresh(); }
		public void AddOptions(List<OptionData> list) { options.AddRange(list); Refresh(); }
		void Refresh() { if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(_value, 0, options.Count - 1)].text : ""; }
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public bool horizontal { get; set; } = true;
	}
}
