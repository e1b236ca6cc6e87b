/*
 * Stand-in for TextMesh Pro (namespace TMPro): text that holds its string, and an input field
 * that holds its text, tells its listeners of changes and is selected by a click. Nothing is drawn.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		const float k_fontSize = 36f;

		[SerializeField] string m_text = "";

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		// No font is laid out: every line is one font size tall.
		public virtual float preferredHeight
		{
			get { return string.IsNullOrEmpty(m_text) ? 0f : (m_text.Split('\n').Length) * k_fontSize; }
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TMP_InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField] string m_Text = "";

		public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

		// A change tells the listeners.
		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text != value)
				{
					m_Text = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		// A click selects the field for typing.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			EventSystem.current?.SetSelectedGameObject(gameObject);
		}
	}
}
