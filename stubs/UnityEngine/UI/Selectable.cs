// Stand-in for the Unity engine: UnityEngine.UI controls; they hold their values and fire their events when called, as a tap would.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct SpriteState
	{
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		bool m_Interactable = true;
		SpriteState m_SpriteState;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public SpriteState spriteState { get { return m_SpriteState; } }

		/// <summary>The target graphic: the Image on this object, where the editor points it when the control is added.</summary>
		public Image image { get { return GetComponent<Image>(); } }

		public virtual bool IsInteractable() { return m_Interactable; }

		// Visual state changes only; nothing is drawn headless.
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		/// <summary>A left click on an active, interactable button invokes onClick.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn;
		ToggleGroup m_Group;

		/// <summary>Setting a new value fires onValueChanged with it. Turned on in a group, it first turns the group's
		/// other toggles off (each firing its own onValueChanged).</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (m_IsOn && m_Group != null)
					foreach (Toggle other in m_Group.m_Toggles.ToArray())
						if (other != this)
							other.isOn = false;
				onValueChanged.Invoke(m_IsOn);
			}
		}

		/// <summary>The group this toggle is one choice of (null: none).</summary>
		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
					m_Group.m_Toggles.Remove(this);
				m_Group = value;
				if (m_Group != null)
					m_Group.m_Toggles.Add(this);
			}
		}

		/// <summary>A tap flips the toggle; one that is on in a group stays on.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable() && !(m_IsOn && m_Group != null))
				isOn = !isOn;
		}
	}

	/// <summary>Toggles that stand for one choice: the toggles whose group is this one.</summary>
	public class ToggleGroup : UIBehaviour
	{
		internal List<Toggle> m_Toggles = new List<Toggle>();
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		SliderEvent m_OnValueChanged = new SliderEvent();
		float m_Value;

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

		/// <summary>Kept within 0..1; a new value fires onValueChanged with it.</summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (m_Value == v)
					return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[Serializable]
		public class OptionData
		{
			public string text { get; set; }
		}

		List<OptionData> m_Options = new List<OptionData>();
		DropdownEvent m_OnValueChanged = new DropdownEvent();
		int m_Value;

		public List<OptionData> options { get { return m_Options; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }

		/// <summary>An option index; a new one (with options to choose from) fires onValueChanged with it.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				m_OnValueChanged.Invoke(m_Value);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		string m_Text = "";
		[SerializeField] Text m_TextComponent;
		SubmitEvent m_OnEndEdit = new SubmitEvent();

		public Text textComponent { get { return m_TextComponent; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }

		/// <summary>The typed text; the text component shows it.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? "";
				if (m_TextComponent != null)
					m_TextComponent.text = m_Text;
			}
		}
	}
}
