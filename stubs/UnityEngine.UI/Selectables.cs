// Stand-in for the Unity engine's UI: controls (Selectable, Button, Toggle, InputField, Dropdown,
// ScrollRect, Scrollbar). They hold their values; a tap is onClick.Invoke() or OnPointerClick, and
// nothing moves or scrolls by itself.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>As in Unity, pressing a control selects it in the current event system.</summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			// This stub selects even a non-interactable control; Unity skips selection when the
			// control is not interactable or its navigation mode is none.
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		/// <summary>Calls onClick unless the button is inactive, disabled or not interactable.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Unlike Unity, the pointer button is not checked, so a click with any button invokes
			// onClick, and parent canvas groups do not block it.
			if (enabled && gameObject.activeInHierarchy && interactable)
				m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField] private bool m_IsOn;

		/// <summary>Setting a different value raises onValueChanged with it.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	/// <summary>
	/// Empty in this stub, so turning one toggle on does not turn the others off as Unity's
	/// ToggleGroup does.
	/// </summary>
	public class ToggleGroup : UIBehaviour
	{
	}

	public class InputField : Selectable
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private Graphic m_Placeholder;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Graphic placeholder
		{
			get { return m_Placeholder; }
			set { m_Placeholder = value; }
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();

		public List<OptionData> options
		{
			get { return m_Options; }
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
		}

		public void ClearOptions()
		{
			m_Options.Clear();
		}
	}

	public class Scrollbar : Selectable
	{
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;
		[SerializeField] private float m_HorizontalNormalizedPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public bool horizontal
		{
			get { return m_Horizontal; }
			set { m_Horizontal = value; }
		}

		public bool vertical
		{
			get { return m_Vertical; }
			set { m_Vertical = value; }
		}

		/// <summary>A stored value: nothing is scrolled.</summary>
		public float horizontalNormalizedPosition
		{
			get { return m_HorizontalNormalizedPosition; }
			set { m_HorizontalNormalizedPosition = value; }
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}
