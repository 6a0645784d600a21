/*
 * Runs a match-3 level editor. Tiles are painted under ParentElements with the mouse, and Save
 * turns the scene back into an m3Level, then writes it with all other levels to one binary file.
 * Start loads that file and opens the first level or creates one, and OnGUI switches, creates,
 * clones and deletes levels. Level is the shared state, and GetElement both finds and creates its
 * m3Element entries, so painting, deleting and saving all edit the same list. Load never clears
 * the scene, so callers run Clear first.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class EditorMatch3 : MonoBehaviour
{
	public static EditorMatch3 Instance { get; private set; }
	/// <summary>
	/// OtstupButtons spaces the OnGUI Load buttons vertically, while Otstup spaces the rows of the
	/// scrollable tile menu.
	/// </summary>
	public float OtstupButtons = 20f;
	public float CameraSpeed = 20f;
	private float Otstup = 40f;
	List<m3Level> lstLevels = new List<m3Level>();
	m3Level Level;
	public Transform ParentElements;
	public GameObject uiButton, sprButton;
	public RectTransform Content;
	/// <summary>
	/// Index of the first level listed as a Load button; it is kept in PlayerPrefs under slVal2
	/// between runs.
	/// </summary>
	float vSliderValue;
	private void Awake()
	{
		Instance = this;
	}

	RaycastHit hit;
	public GameObject RandomElement;
	/// <summary>
	/// Name of the tile to paint. Update runs Enum.Parse on it, so it must be a TileType name.
	/// </summary>
	string CurElementName;

	private void Start()
	{
		//переделываем Контент окно под колво обьектов (без обязательно нужно делать)
		Content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, TileManager.Instance.arTiles.Length * Otstup + Otstup);
		//заполняем наш Контэнт кнопками 
		CreateButtons();
		//запоминаем название сценового объекта что бы следующие тайлы создавать с таким же названием в  куче кнопок с разным названием
		CurElementName = RandomElement.name;

		// Has to run before a level is picked, since Load and CreateLevel work on lstLevels.
		LoadFromFile();
		// Makes the ico child of arTiles[11] fully opaque while the editor runs; OnApplicationQuit
		// sets its alpha back to 0.
		TileManager.Instance.arTiles[11].transform.Find("ico").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		if (lstLevels.Count > 0)
		{
			Load(lstLevels[0].NumLevel);
		}
		else
		{
			CreateLevel();
		}
		vSliderValue = PlayerPrefs.GetInt("slVal2");
	}
	private void OnApplicationQuit()
	{
		TileManager.Instance.arTiles[11].transform.Find("ico").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
	}

	/// <summary>
	/// Подгрузить все уровни матч3 с файла
	/// </summary>
	void LoadFromFile()
	{
		lstLevels = new List<m3Level>();
		BinaryFormatter binary = new BinaryFormatter();
		// Load and save share this path; with no file yet the list stays empty.
		string fileName = string.Empty + Application.streamingAssetsPath + "/BribefenAssets/Match3/Match3.dat";
		if (File.Exists(fileName))
		{
			using (Stream s = File.Open(fileName, FileMode.Open))
			{
				// Replaces the whole list with what SaveToFile last wrote; the cast expects
				// exactly a List<m3Level>.
				lstLevels = (List<m3Level>)binary.Deserialize(s);
			}
		}
	}

	//Первая функция которая вызывается по кнопки Сохранить.
	public void Save()
	{
		// The element list is rebuilt from the scene children, so cells whose tiles were removed
		// drop out. GetElement merges children that share a rounded position into one entry.
		Level.lstElements = new List<m3Element>();

		//Находим стены чтобы определить высоту и ширину уровня
		int MinX = int.MaxValue;
		// With no children, MaxX stays below MinX, and the size check after the loop turns that
		// into 0.
		int MaxX = -int.MaxValue;
		int MinY = int.MaxValue;
		int MaxY = -int.MaxValue;
		for (int i = 0; i < ParentElements.childCount; i++)
		{
			Transform child = ParentElements.GetChild(i);
			Vector3 pos = RoundVector3(child.position);
			///Вычисляем тип пос.имени
			//System.Enum.Parse(typeof(TileType), child.name) преобразовывает   пос. имя в Перечисление Тип пос.
			//"(TileType)" конвектируем.
			TileType type = (TileType)System.Enum.Parse(typeof(TileType), child.name);
			m3Element element = GetElement(pos);
			// Prison and Underlay only set flags on the element at their cell, and any other tile
			// sets the cell's type. A cell holding an ordinary tile and a prison therefore saves
			// as one element.
			switch (type)
			{
				case TileType.Prison:
					element.HavePrison = true;
					break;
				case TileType.Underlay:
					element.HaveUnderlay = true;
					break;
				default:
					element.Type = type;
					element.PositionX = pos.x;
					element.PositionY = pos.y;
					break;
			}

			//Вычисляем % Height и Widget
			#region
			if (MinX > pos.x)
			{
				MinX = (int)pos.x;
			}
			if (MaxX < pos.x)
			{
				MaxX = (int)pos.x;
			}
			if (MinY > pos.y)
			{
				MinY = (int)pos.y;
			}
			if (MaxY < pos.y)
			{
				MaxY = (int)pos.y;
			}
			#endregion
		}

		//Изменяем Хэйт и Ширину уровня
		Level.Height = MaxY < MinY ? 0 : MaxY - MinY + 1;
		// Bounds use rounded positions, so sizes count whole cells. For example, x values 2 and 5
		// give Widgth 5 - 2 + 1 = 4.
		Level.Widgth = MaxX < MinX ? 0 : MaxX - MinX + 1;

		//Исправляем порядок выполнения элементов
		for (int i = 0; i < Level.lstElements.Count; i++)
		{
			m3Element cur = Level.lstElements[i];
			for (int j = 0; j < i; j++)
			{
				// Moves each element in front of the first earlier one it should precede, ordering
				// rows from the highest Y down and, within a row, by ascending X. For example,
				// (0,0) then (1,1) becomes (1,1), (0,0), and (3,1) then (1,1) becomes (1,1),
				// (3,1).
				if (cur.PositionY > Level.lstElements[j].PositionY || (cur.PositionY == Level.lstElements[j].PositionY && cur.PositionX < Level.lstElements[j].PositionX))
				{
					Level.lstElements.Remove(cur);
					Level.lstElements.Insert(j, cur);
					break;
				}
			}
		}
		// Writes every level, not just this one, since the file holds the whole list.
		SaveToFile();
	}

	m3Element GetElement(Vector3 pos)
	{
		for (int i = 0; i < Level.lstElements.Count; i++)
		{
			// Exact float comparison works because every position passed in has been rounded by
			// RoundVector3 or was stored rounded.
			if ((Level.lstElements[i].PositionX == pos.x) && (Level.lstElements[i].PositionY == pos.y))
			{
				return Level.lstElements[i];
			}
		}
		// A missing cell is created and added to the level, so a lookup made while painting or
		// deleting can grow lstElements.
		m3Element mlev = new m3Element();
		mlev.PositionX = pos.x;
		mlev.PositionY = pos.y;
		Level.lstElements.Add(mlev);
		return mlev;
	}

	m3Level GetLevel(int numMatch3)
	{
		for (int i = 0; i < lstLevels.Count; i++)
		{
			if (lstLevels[i].NumLevel == numMatch3)
			{
				return lstLevels[i];
			}
		}
		// Returns null when no level has that number.
		return null;
	}

	private void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width - 140, 20, 150, 20), "UnderlayMode  " + Level.UnderlayMode))
		{
			Level.UnderlayMode = !Level.UnderlayMode;
		}
		if (Level != null && GUI.Button(new Rect(Screen.width - 100, 50, 80, 20), "Save " + Level.NumLevel))
		{
			Save();
		}
		if (GUI.Button(new Rect(Screen.width - 100, 70, 80, 20), "Create "))
		{
			CreateLevel();
		}
		if (GUI.Button(new Rect(Screen.width - 100, 90, 80, 20), "Clone "))
		{
			// Cloning keeps the tiles already in the scene, and Save then fills the new level from
			// them.
			CreateLevel(true);
			Save();
		}
		if (GUI.Button(new Rect(Screen.width - 100, 110, 80, 20), "Delete "))
		{
			// Removal only changes the in-memory list; the file changes on the next Save.
			lstLevels.Remove(Level);
			Clear();
			if (lstLevels.Count > 0)
			{
				Load(lstLevels[0].NumLevel);
			}
			else
			{
				CreateLevel();
			}
		}
		float posX = Screen.width - 100;
		float posY = 140;
		// The slider runs from lstLevels.Count down to 0, and only its integer part is used as the
		// first level listed.
		vSliderValue = GUI.HorizontalSlider(new Rect(Screen.width - 100, 140, 80, 20), vSliderValue, lstLevels.Count, 0);
		if (Input.GetMouseButtonUp(0))
		{
			PlayerPrefs.SetInt("slVal2", (int)vSliderValue);
		}
		for (int i = (int)vSliderValue; i < lstLevels.Count; i++)
		{
			// Buttons start one step below the slider; with OtstupButtons at 20, the first sits at
			// y 160.
			if (GUI.Button(new Rect(posX, posY + (i + 1 - (int)vSliderValue) * OtstupButtons, 80, 20), "Load " + lstLevels[i].NumLevel.ToString()))
			{
				Clear();
				Load(lstLevels[i].NumLevel);
			}
		}
	}

	/// <summary>
	/// Cоздать уровень
	/// </summary>
	/// <param name="isClonning">если создающийся level это клон то не надо очищать сцену</param>
	private void CreateLevel(bool isClonning = false)
	{
		if (!isClonning)
		{
			Clear();
		}
		// GetMaxNumber starts at 1, so an empty list gives level 2, and levels 3 and 7 give 8.
		// UnderlayMode carries over only when cloning, and short-circuit evaluation keeps Level
		// from being read otherwise.
		Level = new m3Level(GetMaxNumber() + 1, new List<m3Element>(), 0, 0) { UnderlayMode = isClonning && Level.UnderlayMode };

		lstLevels.Add(Level);
	}

	/// <summary>
	/// Получить самый высокий куп
	/// </summary>
	private int GetMaxNumber()
	{
		int tmp = 1;
		for (int i = 0; i < lstLevels.Count; i++)
		{
			if (lstLevels[i].NumLevel > tmp)
			{
				tmp = lstLevels[i].NumLevel;
			}
		}
		return tmp;
	}

	private void Load(int numLevel)
	{
		for (int i = 0; i < lstLevels.Count; i++)
		{
			// Tiles are added to whatever is already under ParentElements. CreateTile also
			// respawns each element's prison and underlay from its flags.
			if (lstLevels[i].NumLevel == numLevel)
			{
				Level = lstLevels[i];
				for (int k = 0; k < lstLevels[i].lstElements.Count; k++)
				{
					CreateTile(lstLevels[i].lstElements[k].Type, new Vector3(lstLevels[i].lstElements[k].PositionX, lstLevels[i].lstElements[k].PositionY, 0));
				}
				return;
			}
		}
	}

	/// <summary>
	/// очистить сцену
	/// </summary>
	private void Clear()
	{
		// Destroy takes effect at the end of the frame, so the cleared tiles still count as
		// children until then.
		List<GameObject> lstDestroy = new List<GameObject>();
		for (int i = 0; i < ParentElements.childCount; i++)
		{
			lstDestroy.Add(ParentElements.GetChild(i).gameObject);
		}
		for (int i = 0; i < lstDestroy.Count; i++)
		{
			Destroy(lstDestroy[i]);
		}
	}

	void SaveToFile()
	{
		BinaryFormatter binary = new BinaryFormatter();
		string fileName = string.Empty + Application.streamingAssetsPath + "/BribefenAssets/Match3/Match3.dat";
		// FileMode.Create truncates any existing file, so afterwards it holds just the list
		// written here.
		using (Stream s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
		{
			binary.Serialize(s, lstLevels);
		}
	}

	private void Update()
	{
		// The camera pans at CameraSpeed world units per second, whatever the frame rate.
		if (Input.GetKey(KeyCode.W))
		{
			Camera.main.transform.Translate(0, CameraSpeed * Time.deltaTime, 0);
		}
		if (Input.GetKey(KeyCode.A))
		{
			Camera.main.transform.Translate(-CameraSpeed * Time.deltaTime, 0, 0);
		}
		if (Input.GetKey(KeyCode.S))
		{
			Camera.main.transform.Translate(0, -CameraSpeed * Time.deltaTime, 0);
		}
		if (Input.GetKey(KeyCode.D))
		{
			Camera.main.transform.Translate(CameraSpeed * Time.deltaTime, 0, 0);
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		//Удаление
		if (Input.GetKeyUp(KeyCode.Mouse1) && Physics.Raycast(ray, out hit, float.MaxValue, 256))
		{
			// Mask 256 matches only layer 8, the layer CreateGameTile gives every tile. The
			// element at the rounded hit cell has Clear called on it, and the hit object is
			// destroyed.
			GetElement(RoundVector3(hit.point)).Clear();
			Destroy(hit.transform.gameObject);
		}
		// чтобы не было косяков с Канвасом который за перделами окна
		if (Input.mousePosition.x < 150
			|| Input.mousePosition.x > Screen.width - 150)
			return;
		// Deletion above runs before the 150-pixel margin check, so it works anywhere on screen.
		// Holding left Shift picks the clicked tile's name instead of painting.
		if (Input.GetKey(KeyCode.LeftShift) && Physics.Raycast(ray, out hit, float.MaxValue, 256))
		{
			// если зажат левый Shift && РейКаст попал в объект — запоминаем его имя
			CurElementName = hit.collider.name;
			return;
		}
		// если нажата левая кнопка мыши && имя нового эл-нта отлично от null && есть попадание нового эл-та на сцене в поле
		if (Input.GetKey(KeyCode.Mouse0) && CurElementName != null && Physics.Raycast(ray, out hit, float.MaxValue, 512))
		{
			// Mask 512 matches layer 9 only, so painting needs a hit there. RaycastAll then finds
			// every object along the ray.
			RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue);
			bool createNew = true;
			for (int i = 0; i < hits.Length; i++)
			{
				string name = hits[i].transform.gameObject.name;
				// Placement is refused when the ray meets a tile of the same name, when both the
				// hit tile and the new one are ordinary tiles, or when it meets an EmptyWall. An
				// Underlay or Prison can therefore go onto an ordinary tile once, but an ordinary
				// tile cannot be painted onto another.
				if ((hits[i].transform.gameObject.layer == 8
					&& (name == CurElementName || (
					name != TileType.Underlay.ToString() && name != TileType.Prison.ToString()
					&& CurElementName != TileType.Underlay.ToString() && CurElementName != TileType.Prison.ToString())))
				   || name == TileType.EmptyWall.ToString())
				{
					createNew = false;
					break;
				}
			}
			if (createNew)
			{
				Vector3 tmp = Vector3.zero;
				// Underlay gets z 0.1 and Prison z -0.1, the same offsets CreateTile uses when
				// rebuilding a cell.
				if (CurElementName == TileType.Underlay.ToString())
					tmp.z = .1f;
				if (CurElementName == TileType.Prison.ToString())
					tmp.z = -.1f;
				Vector3 pos = RoundVector3(hit.point) + tmp;
				CreateTile((TileType)System.Enum.Parse(typeof(TileType), CurElementName), pos);
			}
		}
	}

	/// <summary>
	/// Создаёт тайл
	/// </summary>
	void CreateTile(TileType type, Vector3 pos)
	{
		// Prison and underlay copies come from the element's flags, so loading a saved cell
		// rebuilds all its layers.
		m3Element element = GetElement(pos);
		if (element.HavePrison)
		{
			CreateGameTile(TileType.Prison, pos - new Vector3(0, 0, .1f));
		}
		if (element.HaveUnderlay)
		{
			CreateGameTile(TileType.Underlay, pos - new Vector3(0, 0, -.1f));
		}
		CreateGameTile(type, pos);
	}
	GameObject CreateGameTile(TileType type, Vector3 vector3)
	{
		GameObject tmpGO = null;
		for (int i = 0; i < TileManager.Instance.arTiles.Length; i++)
		{
			// Prefabs are matched by GameObject name against the TileType name; an unknown type
			// falls back to RandomElement.
			if (TileManager.Instance.arTiles[i].name == type.ToString())
			{
				tmpGO = TileManager.Instance.arTiles[i];
				break;
			}
		}
		if (tmpGO == null)
		{
			tmpGO = RandomElement;
		}
		var newTile = (GameObject)Instantiate(tmpGO, vector3, Quaternion.identity);
		newTile.SetActive(true);
		// Keeping the prefab's name, without the (Clone) suffix, lets Save parse it back into a
		// TileType and lets Shift-picking reuse it.
		newTile.name = tmpGO.name;
		newTile.transform.parent = ParentElements;
		// Layer 8 is what the deletion and occupancy raycasts look for. A BoxCollider is added
		// when the prefab has none, so those raycasts can hit it.
		newTile.layer = 8;
		if (newTile.GetComponent<BoxCollider>() == null)
		{
			newTile.AddComponent<BoxCollider>();
		}
		return newTile;
	}

	Vector3 RoundVector3(Vector3 pos)
	{
		// Math.Round with no mode rounds halves to even, so 2.5 gives 2 and 3.5 gives 4. Zeroing z
		// makes positions compare by cell only.
		pos.x = (float)System.Math.Round(pos.x, 0);
		pos.y = (float)System.Math.Round(pos.y, 0);
		pos.z = 0;
		return pos;
	}

	/// <summary>
	/// меню которе должно обновиться  если меняется набор кнопок 
	/// </summary>
	GameObject menu;
	public GameObject Menu
	{
		get
		{
			// The lookup runs again whenever the cached object is missing or destroyed, since
			// Unity's == null is true for destroyed objects.
			if (menu == null)
			{
				menu = GameObject.Find("M3Elements");
			}
			return menu;
		}
		set
		{
			menu = value;
		}
	}

	void CreateButtons()
	{
		Vector3 tmpPos = Vector3.zero;
		tmpPos.x = 0;
		tmpPos.y = 0;
		// Tiles with these names get no menu row.
		string[] arNot = new string[] { "BlockerCave", "BlockerCave2", "BlockerCave3", "BlockerWood", "BlockerWood2", "BlockerWood3" };
		// Index -1 stands for RandomElement, which comes first in the menu; the Content height set
		// in Start leaves one extra row for it.
		for (int i = -1; i < TileManager.Instance.arTiles.Length; i++)
		{
			GameObject lvlEl = null;
			if (i != -1)
			{
				lvlEl = TileManager.Instance.arTiles[i];
			}
			else
			{
				lvlEl = RandomElement;
			}
			bool canCreate = true;
			for (int j = 0; j < arNot.Length; j++)
			{
				if (arNot[j] == lvlEl.name)
				{
					canCreate = false;
					break;
				}
			}
			if (!canCreate)
			{
				continue;
			}
			GameObject goTemp = null;
			bool blButton = false;
			for (int f = 0; f < lvlEl.transform.childCount; f++)
			{
				// Each child with a SpriteRenderer adds an image stacked in the same row, so a row
				// shows all of a tile's sprite layers. The first image becomes the button's target
				// graphic.
				SpriteRenderer spriteRenderer = lvlEl.transform.GetChild(f).GetComponent<SpriteRenderer>();
				if (spriteRenderer != null)
				{
					blButton = true;
					if (goTemp == null)
					{
						goTemp = Instantiate<GameObject>(uiButton);
						goTemp.SetActive(true);
						goTemp.transform.SetParent(Content);
						goTemp.transform.localPosition = tmpPos;

						// The template's Spr child is removed, and the row and its label take the
						// tile's name.
						Destroy(goTemp.transform.Find("Spr").gameObject);
						tmpPos.y -= Otstup;
						goTemp.name = lvlEl.name;
						goTemp.transform.Find("tmName").GetComponent<Text>().text = lvlEl.name;  
					}
					GameObject otherTemp = Instantiate<GameObject>(sprButton);
					otherTemp.SetActive(true);
					otherTemp.transform.SetParent(goTemp.transform);
					otherTemp.transform.localPosition = Vector3.zero;
					otherTemp.GetComponent<Image>().sprite = spriteRenderer.sprite;
					if (!goTemp.GetComponent<Button>().targetGraphic)
						goTemp.GetComponent<Button>().targetGraphic = otherTemp.GetComponent<Image>();
				}
			}
			if (!blButton)
				Debug.LogError("Не отобразил элемент " + lvlEl.name + " в меню потому что среди его чилдов нет ни одного с компонентом SpriteRenderer");
		}
	}

	internal void PressMenuButton(string nameElement)
	{
		// The next painted tiles use this name, so it has to be a TileType name for Update to
		// parse it.
		CurElementName = nameElement;
	}
}
