// Stand-in for Unity's screen, cursor, quality, system info, shaders, materials, textures, sprites, audio, animators, particles and renderers: no output, but the state the scripts read back is real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString()
		{
			return string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate);
		}
	}

	public static class Screen
	{
		static int s_Width = 1280;
		static int s_Height = 720;

		/// <summary>
		/// The desktop mode is fixed at 1280x720 at 60 Hz in this stub, whereas Unity reports the
		/// monitor's actual mode.
		/// </summary>
		internal static Resolution desktop = new Resolution { width = 1280, height = 720, refreshRate = 60 };

		public static int width { get { return s_Width; } internal set { s_Width = value; } }
		public static int height { get { return s_Height; } internal set { s_Height = value; } }
		public static bool fullScreen { get; set; } = true;

		public static Resolution currentResolution
		{
			get { return fullScreen ? new Resolution { width = s_Width, height = s_Height, refreshRate = desktop.refreshRate } : desktop; }
		}

		public static Resolution[] resolutions
		{
			get
			{
				// Unity lists the modes the display supports. This stub keeps only the modes from
				// this fixed table that fit inside the desktop, adds the desktop mode and sorts by
				// width, then height. With the 1280x720 desktop that gives 640x480, 800x600 and
				// 1280x720, since 1024x768 and 1280x800 are too tall.
				int[,] common = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
				var list = new List<Resolution>();
				for (int i = 0; i < common.GetLength(0); i++)
				{
					int w = common[i, 0], h = common[i, 1];
					if (w <= desktop.width && h <= desktop.height && !(w == desktop.width && h == desktop.height))
						list.Add(new Resolution { width = w, height = h, refreshRate = desktop.refreshRate });
				}
				list.Add(desktop);
				list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
				return list.ToArray();
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The new size shows in Screen.width and Screen.height at once here, while Unity
			// applies a resolution switch only when the current frame ends.
			s_Width = width;
			s_Height = height;
			fullScreen = fullscreen;
		}
	}

	public enum CursorMode
	{
		Auto = 0
	}

	public static class Cursor
	{
		internal static Texture2D texture;
		internal static Vector2 hotspot;
		internal static CursorMode mode;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
			mode = cursorMode;
		}
	}

	public sealed class QualitySettings : Object
	{
		internal static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		internal static int level = 5;
		internal static bool lastApplyExpensiveChanges;

		QualitySettings()
		{
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index < 0 || index >= names.Length)
				return;
			level = index;
			lastApplyExpensiveChanges = applyExpensiveChanges;
		}
	}

	public static class SystemInfo
	{
		public static int graphicsPixelFillrate { get; internal set; } = -1;
		public static int graphicsShaderLevel { get; internal set; } = 50;
		public static int systemMemorySize { get; internal set; } = 8192;
	}

	public sealed class Shader : Object
	{
		internal static readonly HashSet<string> keywords = new HashSet<string>();
		static int s_GlobalMaximumLOD = int.MaxValue;

		internal Shader()
		{
		}

		internal Shader(string name)
		{
			this.name = name;
		}

		public static void EnableKeyword(string keyword)
		{
			keywords.Add(keyword);
		}

		public static void DisableKeyword(string keyword)
		{
			keywords.Remove(keyword);
		}

		public static int globalMaximumLOD
		{
			get { return s_GlobalMaximumLOD; }
			set { s_GlobalMaximumLOD = value; }
		}
	}

	public class Material : Object
	{
		internal Shader shader;
		internal Renderer owner;
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

		internal Material()
		{
			name = "";
		}

		internal Material(Shader shader)
		{
			name = "";
			this.shader = shader;
		}

		internal Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
		}

		public void SetVector(string name, Vector4 value)
		{
			m_Vectors[name] = value;
		}

		public Vector4 GetVector(string name)
		{
			Vector4 v;
			return m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero;
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		internal Texture()
		{
		}

		public virtual int width
		{
			get { return m_Width; }
			set { throw new Exception("not implemented"); }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { throw new Exception("not implemented"); }
		}
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			name = "";
			m_Width = width;
			m_Height = height;
		}

		public bool LoadImage(byte[] data)
		{
			int w, h;
			// Only the PNG or JPEG header is read to get the size, and no pixels are decoded,
			// unlike Unity, which decodes the image into the texture.
			if (data != null && ImageSize(data, out w, out h))
			{
				m_Width = w;
				m_Height = h;
				return true;
			}
			// Unity leaves the 8x8 "missing image" texture behind.
			m_Width = 8;
			m_Height = 8;
			return false;
		}

		internal static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47 && d[4] == 0x0D && d[5] == 0x0A && d[6] == 0x1A && d[7] == 0x0A
				&& d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
			{
				width = BigEndian32(d, 16);
				height = BigEndian32(d, 20);
				return width > 0 && height > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
				return JpegSize(d, out width, out height);
			return false;
		}

		static bool JpegSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			int i = 2;
			while (i + 3 < d.Length)
			{
				if (d[i] != 0xFF)
					return false;
				byte marker = d[i + 1];
				if (marker == 0xFF)
				{
					i++;
					continue;
				}
				if (marker == 0xD9 || marker == 0xDA)
					return false;
				if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
				{
					i += 2;
					continue;
				}
				int length = (d[i + 2] << 8) | d[i + 3];
				if (length < 2)
					return false;
				if (marker == 0xC0 || marker == 0xC1 || marker == 0xC2)
				{
					if (i + 8 >= d.Length)
						return false;
					height = (d[i + 5] << 8) | d[i + 6];
					width = (d[i + 7] << 8) | d[i + 8];
					return width > 0 && height > 0;
				}
				i += 2 + length;
			}
			return false;
		}

		static int BigEndian32(byte[] d, int o)
		{
			return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];
		}
	}

	public sealed class Sprite : Object
	{
		internal Texture2D texture;
		internal Rect rect;
		internal Vector2 pivot;

		internal Sprite()
		{
			name = "";
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			if (texture != null && (rect.xMin < 0f || rect.yMin < 0f || rect.xMax > texture.width || rect.yMax > texture.height))
				throw new ArgumentException(string.Format("Could not create sprite ({0}, {1}, {2}, {3}) from a {4}x{5} texture.",
					rect.x, rect.y, rect.width, rect.height, texture.width, texture.height));
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}

		internal static Sprite Blank(string name)
		{
			var texture = new Texture2D(1, 1) { name = name };
			return new Sprite { name = name, texture = texture, rect = new Rect(0f, 0f, 1f, 1f), pivot = new Vector2(0.5f, 0.5f) };
		}
	}

	public sealed class AudioClip : Object
	{
		internal float length = 1f;

		internal AudioClip()
		{
			name = "";
		}

		internal AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_Volume = 1f;
		bool m_Loop;
		bool m_Playing;
		float m_StartTime;

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (!ReferenceEquals(m_Clip, value))
					m_Playing = false;
				m_Clip = value;
			}
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = value < 0f ? 0f : value > 1f ? 1f : value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Playing)
					return false;
				if (!ActiveAndEnabled() || m_Clip == null || (!m_Loop && Time.unscaledTime - m_StartTime >= m_Clip.length))
					m_Playing = false;
				return m_Playing;
			}
		}

		public void Play()
		{
			if (m_Clip == null || !ActiveAndEnabled())
			{
				m_Playing = false;
				return;
			}
			m_Playing = true;
			m_StartTime = Time.unscaledTime;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		bool ActiveAndEnabled()
		{
			return enabled && (gameObject == null || gameObject.activeInHierarchy);
		}

		void OnDisable()
		{
			m_Playing = false;
		}
	}

	public sealed class Animator : Behaviour
	{
		internal string lastTrigger;
		internal bool playbackStopped;

		public void SetTrigger(string name)
		{
			// Only the last trigger name is kept and no state machine runs, unlike Unity, whose
			// Animator consumes triggers in its transitions.
			lastTrigger = name;
		}

		public void StopPlayback()
		{
			playbackStopped = true;
		}
	}

	public sealed class ParticleSystem : Component
	{
		internal bool isPlaying;

		public void Play()
		{
			// The flag stays set here, while in Unity a non-looping system stops playing after its
			// duration.
			isPlaying = true;
		}
	}

	public class Renderer : Component
	{
		Material m_Material;
		string m_SortingLayerName = "Default";

		internal Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public Material material
		{
			get
			{
				if (m_Material == null)
					m_Material = new Material { name = "Default-Material (Instance)", owner = this };
				else if (!ReferenceEquals(m_Material.owner, this))
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)", owner = this };
				return m_Material;
			}
			set { m_Material = value; }
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Color m_Color = new Color(1f, 1f, 1f, 1f);
		Sprite m_Sprite;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}

	public sealed class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
	}
}
