// Stand-in for Unity's Time, Application, PlayerPrefs, Debug and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static float m_Time;
		internal static float m_DeltaTime;
		internal static float unscaledTime;
		internal static int frameCount;
		public static float time { get { return m_Time; } }
		public static float deltaTime { get { return m_DeltaTime; } }
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			m_Time = m_DeltaTime = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Application
	{
		static string m_DataPath;

		public static string dataPath
		{
			get
			{
				if (m_DataPath != null) return m_DataPath;
				var env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (!string.IsNullOrEmpty(env)) return m_DataPath = env.TrimEnd('/');
				for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
					if (Directory.Exists(Path.Combine(dir.FullName, "Assets"))) return m_DataPath = Path.Combine(dir.FullName, "Assets");
				return m_DataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
			}
		}

		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

		public static string loadedLevelName { get { return Engine.levelName; } }

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		internal static string FilePath
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("UNITY_PREFS_FILE");
				if (!string.IsNullOrEmpty(env)) return env;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity-standin", "prefs.txt");
			}
		}

		internal static void Reload() { values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Each set rewrites the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			var sb = new StringBuilder();
			foreach (var kv in values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int r; var v = Get(key);
			return v != null && v.StartsWith("i:") && int.TryParse(v.Substring(2), out r) ? r : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float r; var v = Get(key);
			return v != null && v.StartsWith("f:") && float.TryParse(v.Substring(2), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			var v = Get(key);
			return v != null && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value); }

		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value) { Set(key, "s:" + value); }
	}

	public static class Debug
	{
		internal static readonly List<string> log = new List<string>();

		static void Write(string line)
		{
			log.Add(line);
			Console.WriteLine(line);
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }

		/// <summary>
		/// Adds "Error: " to the front of the text, where Unity keeps the message unchanged and
		/// marks it by log type.
		/// </summary>
		public static void LogError(object message) { Write("Error: " + message); }

		public static void LogWarning(object message) { Write("Warning: " + message); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, List<Object>> registry = new Dictionary<string, List<Object>>();

		internal static void Register(string path, Object obj)
		{
			List<Object> l;
			if (!registry.TryGetValue(path, out l)) registry[path] = l = new List<Object>();
			l.Add(obj);
		}

		/// <summary>
		/// Returns only objects registered under the path with its slashes trimmed, rather than
		/// loading assets from Resources folders as Unity does.
		/// </summary>
		public static Object[] LoadAll(string path)
		{
			List<Object> l;
			return registry.TryGetValue(path.Trim('/'), out l) ? l.ToArray() : new Object[0];
		}
	}
}
