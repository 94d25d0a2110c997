// Plain stand-in for Unity's events and uGUI: the parts the scripts use, with their state and
// events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T arg);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
	}

	public class UnityEvent<T> : UnityEventBase
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> a) { listeners.Add(a); }
		public void Invoke(T v) { foreach (UnityAction<T> a in listeners.ToList()) a(v); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Canvas : Behaviour { }

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		Material _material;
		/// <summary>
		/// A Graphic with no material set gets a new material of its own here, named after the
		/// object; Unity's getter returns the shared default UI material instead.
		/// </summary>
		public Material material { get => _material ??= new Material((Shader)null) { name = name }; set => _material = value; }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup _group;
		bool _isOn;
		public ToggleGroup group
		{
			get => _group;
			set { _group?.toggles.Remove(this); _group = value; _group?.toggles.Add(this); if (_isOn) _group?.NotifyToggleOn(this); }
		}
		public bool isOn
		{
			get => _isOn;
			set
			{
				if (_isOn == value) return;
				if (!value && _group != null && !_group.allowSwitchOff && _group.toggles.Count(t => t.isOn) == 1) return;
				_isOn = value;
				if (value) _group?.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();
		public void NotifyToggleOn(Toggle on) { foreach (Toggle t in toggles.ToList()) if (t != on && t.isOn) { bool a = allowSwitchOff; allowSwitchOff = true; t.isOn = false; allowSwitchOff = a; } }
		public bool AnyTogglesOn() => toggles.Any(t => t != null && t.isOn);
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public RectTransform fillRect;
		public float minValue = 0, maxValue = 1;
		float _value;
		public float value
		{
			get => _value;
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == _value) return;
				// Setting the value leaves fillRect untouched, where Unity's Slider also resizes
				// the fill to match.
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	/// <summary>Text typed into it shows in its text component; focus follows ActivateInputField.</summary>
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public Text textComponent;
		string _text = "";
		public bool isFocused { get; private set; }
		public string text
		{
			get => _text;
			set
			{
				string v = value ?? "";
				if (v == _text) return;
				_text = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		public void ActivateInputField() { isFocused = true; }
	}
}
