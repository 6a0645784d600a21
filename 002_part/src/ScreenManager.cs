/*
 * Chooses a full-screen and a windowed resolution once, from the desktop resolution and the GPU's
 * fill rate, and toggles full screen on Alt+Enter. Both resolution getters call LoadStep lazily,
 * the first time either is read while still zero-sized. LoadStep fills both through
 * UpdateMainResulitions, sets the quality level and may lower the global shader LOD. Weak machines
 * take a light path that shrinks both sizes using a per-aspect table. Other machines keep the
 * desktop size and pick a smaller windowed size with the same aspect.
 */
using UnityEngine;


public class ScreenManager : MonoBehaviour
{
	private static Resolution fullScreenResolution;
	private static Resolution windowedModeResolution;

	public static Resolution lastApplyResolution;

	public static float ScreenX = -1;
	public static float ScreenY = -1;
	/// <summary>
	/// LoadStep overwrites this with the reported fill rate; 4500 only holds until then.
	/// </summary>
	public static int PixelFillrate = 4500;

	public static Resolution WindowedModeResolution
	{
		get
		{			
			// Only a 0x0 value, the struct default, counts as not loaded; once LoadStep has set
			// it, later reads return the cached value.
			if (windowedModeResolution.width == default(Resolution).width)
			{
				if (windowedModeResolution.height == default(Resolution).height)
				{
					LoadStep();
				}
			}
			
			return windowedModeResolution;
		}
		set
		{
			windowedModeResolution = value;
		}
	}
	
	public static Resolution FullScreenResolution

	{
		get
		{ 	if (fullScreenResolution.width == default(Resolution).width)
		    {
			   if (fullScreenResolution.height == default(Resolution).height)
			   {
					LoadStep();
			   }
	       	}
			

			return fullScreenResolution;}
		set { fullScreenResolution = value; }
	}


	public static ScreenManager Instance
	{
		get;
		private set;
	}

	void Awake()
	{
		Instance = this;
	}

	private struct aspectMonitor
	{
		public float aspect;
		public int width;
		public int height;

		public int widthWindowed;
		public int heightWindowed;

		public aspectMonitor(float _aspect, int _width, int _height, int _widthWindowed, int _heightWindowed)
		{
			aspect = _aspect;
			width = _width;
			height = _height;
			widthWindowed = _widthWindowed;
			heightWindowed = _heightWindowed;
		}
	}

	/// <summary>
	/// Light-mode table giving, for each aspect, the full-screen size and the windowed size used
	/// when the desktop aspect matches within 0.01.
	/// </summary>
	private static aspectMonitor[] lightMinimalResolutions = new[]
	{
		new aspectMonitor(4.0f/3.0f, 1024,768, 800,600),
		new aspectMonitor(5.0f/4.0f, 1280, 1024, 800,600),
		new aspectMonitor(3.0f/2.0f, 800,600,720,576),
		new aspectMonitor(1.7066667f , 1024, 600, 720,576),
		new aspectMonitor(5.0f/3.0f , 1280, 800, 800, 600),
		new aspectMonitor(16.0f/9.0f , 1280, 720, 800, 600),
	};

	/// <summary>
	/// Returns two entries: [0] is the full-screen resolution and [1] the windowed one.
	/// </summary>
	private static Resolution[] UpdateMainResulitions(Resolution current, bool light)
	{
		Resolution[] resolution = new Resolution[2];
		Resolution mainResolution = new Resolution();
		mainResolution.width = 640;
		mainResolution.height = 480;
		mainResolution.refreshRate = 60;

		current.refreshRate = 60;
		// Short screens are raised to a height of 600 with a 640x480 window. For example, 1024x576
		// becomes 1024x600 full screen, or 800x600 in light mode.
		if (current.height <= 600)
		{
			current.height = 600;
			if (light)
			{
				current.width = 800;
			}
			
			resolution[0] = current;
			resolution[1] = mainResolution;
			return resolution;
		}		

		// Example: 1920x1080 gives 1.777..., which in light mode matches the 16:9 row and yields
		// 1280x720 full screen with an 800x600 window.
		float aspect = (float)(current.width) / (float)(current.height);
		if (light)
		{
			for (int i = 0; i < lightMinimalResolutions.Length; i++)
			{
				if (Mathf.Abs(aspect - lightMinimalResolutions[i].aspect) <= 0.01f)
				{
					current.width = lightMinimalResolutions[i].width;
					current.height = lightMinimalResolutions[i].height;

					mainResolution.width = lightMinimalResolutions[i].widthWindowed;
					mainResolution.height = lightMinimalResolutions[i].heightWindowed;

					resolution[0] = current;
					resolution[1] = mainResolution;			
					return resolution;
				}
			}
		}
		

		// These exact desktop sizes get a fixed window size without a list search; they are
		// reached only when light mode is off or no table row matched.
		if (current.height == 768 && (current.width == 1366 || current.width == 1360) || (current.width == 1360 && current.height == 1024))
		{
			mainResolution.width = 800;
			mainResolution.height = 600;

			resolution[0] = current;
			resolution[1] = mainResolution;
			return resolution;
		}

		if (current.width == 1400 && current.height == 1050)
		{
			mainResolution.width = 1024;
			mainResolution.height = 768;

			resolution[0] = current;
			resolution[1] = mainResolution;
			return resolution;
		}

		var arRes = Screen.resolutions;
		int res_size = arRes != null ? arRes.Length : 0;

		// 800x600 is the floor. A listed resolution is accepted only if it is at least this large,
		// strictly smaller than the desktop in both sides and within 0.01 of its aspect; if none
		// qualifies, 800x600 stays.
		mainResolution.width = 800;
		mainResolution.height = 600;
		// Walks Screen.resolutions from the end toward the start and stops at the first match; the
		// loop ends before index 0.
		for (int i = res_size - 1; i > 0; i--)
		{
			var res = arRes[i];
			int width = res.width;
			int height =  res.height;
			if(width < current.width && height < current.height && width >= mainResolution.width && height >= mainResolution.height)
			{
				float aspectRes = (float)(width) / (float)(height);
				if (Mathf.Abs(aspect - aspectRes) <= 0.01f)
				{					
					mainResolution = res;
					break;
				}
			}
		}

		resolution[0] = current;
		resolution[1] = mainResolution; 
		return resolution;
	}

	void Update()
	{
		UpdateScreen();
		
	}
	public void UpdateScreen()
	{
		// Fires on the frame either Enter or Alt goes down while the other is held, so the keys
		// can be pressed in either order.
		if (Input.GetKeyDown(KeyCode.Return) && (Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt)) || ((Input.GetKeyDown(KeyCode.RightAlt) && Input.GetKey(KeyCode.Return)) ||
			(Input.GetKeyDown(KeyCode.LeftAlt) && Input.GetKey(KeyCode.Return))))
		{
			Options.UpdateScreen(false);
		}
	}


	private static void LoadStep()
	{
		PixelFillrate = SystemInfo.graphicsPixelFillrate;
		int memsize = SystemInfo.systemMemorySize;

		// Light when the fill rate is known and at most 1250, or when it is reported negative and
		// system memory is under 1500 MB.
		bool light = PixelFillrate > -1 && PixelFillrate <= 1250 || PixelFillrate < 0 && memsize < 1500;

		var _temp = UpdateMainResulitions(Screen.currentResolution, light);
		FullScreenResolution = _temp[0];
		WindowedModeResolution = _temp[1];
		// Quality level 0 for light machines and 1 otherwise; the true argument also applies the
		// expensive changes.
		QualitySettings.SetQualityLevel(light ? 0 : 1, true);
		// Caps shader LOD at 300 on low shader levels or very low fill rates.
		if (SystemInfo.graphicsShaderLevel < 20 || SystemInfo.graphicsPixelFillrate <= 200)
		{
			Shader.globalMaximumLOD = 300;
		}
	}
}
