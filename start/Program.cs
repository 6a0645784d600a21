/*
 * Loads the scene named by the first argument, or the game scene when there is none. It then reads
 * standard input line by line until input ends or a quit is requested, echoing each line after ">
 * " and dispatching it by its first word. Each command changes the state of an input, button,
 * field, slider or key, then runs Engine.Frame so the scripts see the change. Names are looked up
 * through FindActive, which matches a slash-separated path against the end of an object's parent
 * chain. Show prints the visible state of the scene as one line per item.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene the game's scripts expect, runs the player loop and reads commands
/// from standard input, one a line.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// Uses UTF-8 without a byte order mark, so nothing is written before the first line of
		// output.
		Console.OutputEncoding = new UTF8Encoding(false);
		Console.InputEncoding = new UTF8Encoding(false);
		Load(args.Length > 0 ? args[0] : GameScene.Name);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without being echoed.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// Only errors from parsing an argument are reported here. Any other exception leaves
			// the loop and ends the program.
			try { Run(line); }
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("cannot read the command: " + e.Message);
			}
		}
		Engine.Shutdown();
		return 0;
	}

	public static void Load(string scene)
	{
		// Only the name EditorMatch3 builds the match-3 editor scene; any other name builds
		// GameScene.
		Engine.sceneBuilder = name => { if (name == Match3EditorScene.Name) Match3EditorScene.Build(); else GameScene.Build(); };
		Engine.pendingLevel = scene;
		Engine.LoadLevelNow();
		// One frame runs after loading, before the first command is read.
		Engine.Frame();
	}

	public static void Run(string line)
	{
		// Splits at the first space only; for example, "type NameField Ann Lee" gives cmd "type"
		// and arg "NameField Ann Lee".
		var parts = line.Split(new[] { ' ' }, 2);
		string cmd = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (cmd)
		{
			case "click": Click(arg); break;
			case "type": Type(arg); break;
			case "hover": Hover(arg); break;
			case "mouse":
				var xy = arg.Split(' ');
				// For example, "mouse 10.5 20" moves the pointer to (10.5, 20). With fewer than
				// two numbers the command throws IndexOutOfRangeException, which Main reports.
				Input.SetMouse(F(xy[0]), F(xy[1]));
				Engine.Frame();
				break;
			case "down": Input.MouseDown(int.Parse(arg)); Engine.Frame(); break;
			case "up": Input.MouseUp(int.Parse(arg)); Engine.Frame(); break;
			case "key":
				// Runs two frames, so scripts see the key held down in the first frame and
				// released in the second.
				Input.Press(Key(arg)); Engine.Frame();
				Input.Release(Key(arg)); Engine.Frame();
				break;
			case "hold": Input.Press(Key(arg)); Engine.Frame(); break;
			case "release": Input.Release(Key(arg)); Engine.Frame(); break;
			case "gui":
				GUI.ClickButton(arg); Engine.Frame();
				// The message is printed when no OnGUI button took the click during that frame.
				if (GUI.pendingClickUnconsumed) Console.WriteLine("no OnGUI button '" + arg + "'");
				break;
			case "field": GUI.FillField(arg); Engine.Frame(); break;
			case "wait": Engine.Run(F(arg)); break;
			case "show": Show(); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("unknown command: " + cmd); break;
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static KeyCode Key(string name)
	{
		// A single letter is upper-cased, so "a" becomes KeyCode.A. Other names are matched
		// ignoring case, for example "space". An unknown name throws an ArgumentException, which
		// Main reports.
		if (name.Length == 1 && char.IsLetter(name[0])) name = name.ToUpperInvariant();
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static T FindActive<T>(string name) where T : Component
	{
		// Works on a copy of the list in creation order and returns the first active match that
		// has the component, or null.
		foreach (var go in GameObject.all.ToArray())
		{
			if (!go.activeInHierarchy || !Matches(go, name)) continue;
			var c = go.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>
	/// Compares the names from the last one back up through the parents, so the path need not start
	/// at a root. For example, "Profile1/Name" matches any Name whose parent is Profile1. A path
	/// longer than the chain fails when t becomes null.
	/// </summary>
	static bool Matches(GameObject go, string path)
	{
		var names = path.Split('/');
		var t = go.transform;
		for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.gameObject.name != names[i]) return false;
		return true;
	}

	static void Click(string name)
	{
		var b = FindActive<Button>(name);
		if (b == null) { Console.WriteLine("no active button '" + name + "'"); return; }
		b.Press();
		Engine.Frame();
	}

	static EventTrigger hovered;

	static void Hover(string name)
	{
		// The previous target gets its pointer exit before the new target gets its pointer enter.
		// An empty name only clears the hover.
		if (hovered) hovered.pointerExit.Invoke();
		hovered = name.Length == 0 ? null : FindActive<EventTrigger>(name);
		if (hovered) hovered.pointerEnter.Invoke();
		else if (name.Length > 0) Console.WriteLine("no active pointer target '" + name + "'");
		Engine.Frame();
	}

	static void Type(string arg)
	{
		var parts = arg.Split(new[] { ' ' }, 2);
		string text = parts.Length > 1 ? parts[1] : "";
		var field = FindActive<InputField>(parts[0]);
		// An input field is tried first and a slider only when no field matches. For example,
		// "type MusicSlider 0.5" sets the slider's value to 0.5.
		var slider = field == null ? FindActive<Slider>(parts[0]) : null;
		if (field != null) field.text = text;
		else if (slider != null) slider.value = F(text);
		else { Console.WriteLine("no active input field or slider '" + parts[0] + "'"); return; }
		Engine.Frame();
	}

	static string Path(Transform t) { return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name; }

	/// <summary>The sprites an object shows, its children's included, joined by "+".</summary>
	static string Sprites(Transform t)
	{
		var r = t.GetComponent<SpriteRenderer>();
		// Inactive objects add no name of their own, but their children are still searched.
		string s = r != null && r.sprite != null && t.gameObject.activeInHierarchy ? r.sprite.name : "";
		for (int i = 0; i < t.childCount; i++)
		{
			string child = Sprites(t.GetChild(i));
			// Non-empty names are joined with "+", so a parent showing "a" whose child shows "b"
			// gives "a+b".
			if (child.Length > 0) s += (s.Length > 0 ? "+" : "") + child;
		}
		return s;
	}

	public static void Show()
	{
		var sb = new StringBuilder();
		foreach (var go in GameObject.all.ToArray())
		{
			if (!go.activeInHierarchy) continue;
			foreach (var c in go.GetComponents<Component>())
			{
				// Checks each component against an else-if chain, so each component adds at most
				// one line.
				if (c is Button) sb.AppendLine("button " + go.name);
				else if (c is Text && ((Text)c).text.Length > 0) sb.AppendLine("text " + Path(go.transform) + ": " + ((Text)c).text);
				else if (c is InputField) sb.AppendLine("field " + go.name + ": " + ((InputField)c).text);
				else if (c is Image && ((Image)c).sprite != null && ((Image)c).sprite.texture != null && ((Image)c).sprite.texture.width > 1)
				{
					var tex = ((Image)c).sprite.texture;
					sb.AppendLine("image " + Path(go.transform) + ": " + tex.width + "x" + tex.height + " alpha " + ((Image)c).color.a.ToString("0.##", CultureInfo.InvariantCulture));
				}
				else if (c is Slider) sb.AppendLine("slider " + go.name + ": " + ((Slider)c).value.ToString(CultureInfo.InvariantCulture));
				else if (c is BoxCollider && Camera.main != null && Sprites(go.transform).Length > 0)
				{
					// A collider's object is listed only if it shows a sprite and its position
					// falls inside the screen rectangle, with the coordinates rounded.
					var p = Camera.main.WorldToScreenPoint(go.transform.position);
					if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
						sb.AppendLine("sprite " + Path(go.transform) + ": " + Sprites(go.transform) + " at " + Math.Round(p.x) + " " + Math.Round(p.y));
				}
			}
		}
		foreach (var control in GUI.lastControls) sb.AppendLine("gui " + control);
		// The time scale is printed only when it differs from 1.
		if (Time.timeScale != 1f) sb.AppendLine("time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
		Console.Write(sb.ToString());
	}
}
