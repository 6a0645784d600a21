// Stand-in for Unity's UnityEngine.GUI: immediate-mode controls recorded per OnGUI pass and driven by the console (and the mouse for buttons).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal struct Control
		{
			internal string kind;
			internal string text;
			internal Rect rect;

			public override string ToString()
			{
				return kind + " \"" + text + "\"";
			}
		}

		internal static List<Control> lastControls = new List<Control>();
		internal static bool pendingClickUnconsumed;

		static List<Control> current = new List<Control>();
		static string queuedClick, passClick;
		static string queuedField, passField;
		static int hotButton = -1;
		static bool mouseDownUsed, mouseUpUsed;

		internal static void BeginPass()
		{
			current = new List<Control>();
			passClick = queuedClick;
			queuedClick = null;
			passField = queuedField;
			queuedField = null;
			mouseDownUsed = false;
			mouseUpUsed = false;
		}

		internal static void EndPass()
		{
			lastControls = current;
			current = new List<Control>();
			if (passClick != null)
				pendingClickUnconsumed = true;
			passClick = null;
			passField = null;
			if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
				hotButton = -1;
		}

		internal static void ClickButton(string label)
		{
			queuedClick = label;
			pendingClickUnconsumed = true;
		}

		internal static void FillField(string text)
		{
			queuedField = text ?? "";
		}

		internal static void ResetState()
		{
			lastControls = new List<Control>();
			current = new List<Control>();
			queuedClick = passClick = queuedField = passField = null;
			pendingClickUnconsumed = false;
			hotButton = -1;
		}

		static void Record(string kind, string text, Rect rect)
		{
			current.Add(new Control { kind = kind, text = text, rect = rect });
		}

		static bool MouseIn(Rect r)
		{
			Vector3 m = Input.mousePosition;
			float x = m.x, y = Screen.height - m.y;
			return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}

		public static bool Button(Rect position, string text)
		{
			int id = current.Count;
			Record("button", text, position);
			if (passClick != null && passClick == text.Trim())
			{
				passClick = null;
				pendingClickUnconsumed = false;
				return true;
			}
			if (!mouseDownUsed && Input.GetMouseButtonDown(0) && MouseIn(position))
			{
				mouseDownUsed = true;
				hotButton = id;
			}
			if (!mouseUpUsed && hotButton == id && Input.GetMouseButtonUp(0))
			{
				mouseUpUsed = true;
				hotButton = -1;
				return MouseIn(position);
			}
			return false;
		}

		public static void Label(Rect position, string text)
		{
			Record("label", text, position);
		}

		/// <summary>
		/// Only a queued FillField replaces the text in this stub; Unity's field changes it from
		/// keyboard input.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength)
		{
			if (passField != null)
			{
				text = passField;
				passField = null;
			}
			if (text == null)
				text = "";
			if (maxLength > 0 && text.Length > maxLength)
				text = text.Substring(0, maxLength);
			Record("field", text, position);
			return text;
		}

		/// <summary>
		/// Ignores leftValue and rightValue and returns value unchanged, whereas Unity's slider
		/// lets the mouse drag it to a new value between them.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Record("slider", value.ToString(System.Globalization.CultureInfo.InvariantCulture), position);
			return value;
		}
	}
}
