/*
 * Stand-in for Unity's UI package (namespaces UnityEngine.UI and UnityEngine.Events): controls
 * that hold their values and fire their events, layout components that hold their settings.
 * Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> m_calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			// Only the first matching entry is removed in this stub, whereas Unity removes every
			// runtime listener with the same target and method. A listener added twice therefore
			// still fires once here after one removal.
			m_calls.Remove(call);
		}

		public void Invoke()
		{
			m_calls.ToList().ForEach(call => call());
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			m_calls.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			m_calls.ToList().ForEach(call => call(arg0));
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	public class Mask : UIBehaviour
	{
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] ColorBlock m_Colors;
		[SerializeField] bool m_Interactable = true;

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// Automatic navigation: the nearest live, interactable selectable above or below this one.
		public Selectable FindSelectableOnUp()
		{
			return FindSelectable(1f);
		}

		public Selectable FindSelectableOnDown()
		{
			return FindSelectable(-1f);
		}

		Selectable FindSelectable(float direction)
		{
			Vector3 here = transform.position;
			// Only the vertical offset counts here, and navigation settings are ignored. Unity
			// instead scores candidates by direction and distance on both axes and follows
			// explicit navigation.
			return Host.s_behaviours.OfType<Selectable>()
				.Where(s => s != this && s.m_bLive && s.interactable && (s.transform.position.y - here.y) * direction > 0f)
				.OrderBy(s => Math.Abs(s.transform.position.y - here.y)).FirstOrDefault();
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] bool m_IsOn;

		public ToggleEvent onValueChanged { get; } = new ToggleEvent();

		// A change tells the listeners.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn != value)
				{
					m_IsOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_Value;

		public SliderEvent onValueChanged { get; } = new SliderEvent();

		// A change tells the listeners.
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				// The value is stored exactly as given, unlike Unity's Slider, which clamps it to
				// minValue and maxValue (0 and 1 by default) and rounds it when wholeNumbers is
				// set.
				if (m_Value != value)
				{
					m_Value = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class InputField : Selectable
	{
		// A click selects the field for typing.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			EventSystem.current?.SetSelectedGameObject(gameObject);
		}
	}

	public class LayoutElement : UIBehaviour
	{
		[SerializeField] float m_MinWidth = -1f;
		[SerializeField] float m_MinHeight = -1f;
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;
		[SerializeField] float m_FlexibleWidth = -1f;
		[SerializeField] float m_FlexibleHeight = -1f;

		public virtual float minWidth
		{
			get { return m_MinWidth; }
			set { m_MinWidth = value; }
		}

		public virtual float minHeight
		{
			get { return m_MinHeight; }
			set { m_MinHeight = value; }
		}

		public virtual float preferredWidth
		{
			get { return m_PreferredWidth; }
			set { m_PreferredWidth = value; }
		}

		public virtual float preferredHeight
		{
			get { return m_PreferredHeight; }
			set { m_PreferredHeight = value; }
		}

		public virtual float flexibleWidth
		{
			get { return m_FlexibleWidth; }
			set { m_FlexibleWidth = value; }
		}

		public virtual float flexibleHeight
		{
			get { return m_FlexibleHeight; }
			set { m_FlexibleHeight = value; }
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		internal float m_preferredWidth;

		// The width the group asks for: its active children's preferred (or minimum) widths summed.
		public virtual void CalculateLayoutInputHorizontal()
		{
			m_preferredWidth = 0f;
			foreach (Transform child in Enumerable.Range(0, transform.childCount).Select(transform.GetChild))
			{
				LayoutElement e = child.gameObject.activeSelf ? child.GetComponent<LayoutElement>() : null;
				// Only LayoutElement sizes are summed here. Unity's horizontal group also takes
				// sizes from other layout sources such as Text, and adds its padding and the
				// spacing between children.
				m_preferredWidth += e == null ? 0f : Math.Max(e.minWidth, e.preferredWidth);
			}
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class ScrollRect : UIBehaviour
	{
		[SerializeField] float m_ScrollSensitivity = 1f;

		public float scrollSensitivity
		{
			get { return m_ScrollSensitivity; }
			set { m_ScrollSensitivity = value; }
		}

		public float horizontalNormalizedPosition { get; set; }

		public float verticalNormalizedPosition { get; set; }
	}
}
