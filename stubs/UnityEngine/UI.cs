// Stand-in for Unity's UnityEngine.Events (UnityEvent), EventTrigger's pointer enter and exit, and UnityEngine.UI (Graphic, Image, Text, Selectable, Button, Slider, InputField): no drawing, real state and events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		/// <summary>
		/// Calls only listeners added at run time; Unity's UnityEvent also calls persistent
		/// listeners set in the Inspector, which this stub does not have.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		internal bool IsActive()
		{
			return enabled && gameObject != null && gameObject.activeInHierarchy;
		}
	}

	/// <summary>
	/// Offers only pointer enter and exit events, not Unity's list of triggers by event type.
	/// </summary>
	public class EventTrigger : MonoBehaviour
	{
		internal UnityEvent pointerEnter = new UnityEvent();
		internal UnityEvent pointerExit = new UnityEvent();
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = new Color(1f, 1f, 1f, 1f);

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Selectable : UIBehaviour
	{
		internal static Selectable selected;

		Graphic m_TargetGraphic;
		internal bool interactable = true;

		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		/// <summary>
		/// Records the selection in a static field, where Unity sets the event system's selected
		/// object.
		/// </summary>
		public virtual void Select()
		{
			selected = this;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		internal void Press()
		{
			if (!IsActive() || !interactable)
				return;
			// As the event system does, an exception in a click handler is logged and play goes on.
			try { m_OnClick.Invoke(); }
			catch (Exception e) { Engine.Report(e); }
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		internal float minValue = 0f;
		internal float maxValue = 1f;
		float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float v = System.Math.Min(System.Math.Max(value, minValue), maxValue);
				if (m_Value == v)
					return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string m_Text = "";
		internal bool focused;
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				if (value == null)
					value = "";
				if (m_Text == value)
					return;
				m_Text = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public void ActivateInputField()
		{
			focused = true;
		}
	}
}
