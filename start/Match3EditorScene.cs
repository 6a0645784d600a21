using UnityEngine;

/// <summary>
/// The match-3 level editor's own scene (the start's argument): EditorMatch3 with its element menu,
/// TileManager with a tile per TileType, and the layer-9 board the tiles are placed on.
/// </summary>
public static class Match3EditorScene
{
	public const string Name = "EditorMatch3";

	/// <summary>TileManager.arTiles: a template per TileType from Blue to Prison, in enum order, each with its "ico".</summary>
	public static GameObject[] Tiles()
	{
		var tiles = new GameObject[(int)TileType.Prison + 1];
		for (int i = 0; i < tiles.Length; i++)
			Kit.Spr("ico", (tiles[i] = Kit.Prefab(((TileType)i).ToString())).transform);
		return tiles;
	}

	public static void Build()
	{
		var camera = Kit.Obj("Main Camera", null, true, new Vector3(0f, 0f, -10f));
		camera.tag = "MainCamera";
		Kit.Add<Camera>(camera);
		Kit.Add<TileManager>("TileManager", t => t.arTiles = Tiles());
		Kit.Box(Kit.Obj("Board", null, true, Vector3.forward), new Vector3(1000f, 1000f, 0.1f), 9);
		var content = Kit.Ui("Content", Kit.Ui("M3Elements", Kit.Ui("Canvas", null).transform).transform);
		var button = Kit.Btn("uiButton", content.transform, null, false);
		var spr = Kit.Img("Spr", button.transform);
		Kit.Label("tmName", button.transform);
		button.onClick.AddListener(Kit.Add<EditorPressButton>(button.gameObject, p => p.isEditorLocation = false).Press);
		// Type None: a random tile on the board.
		var random = Kit.Prefab("None");
		Kit.Spr("ico", random.transform);
		Kit.Add<EditorMatch3>("EditorMatch3", e =>
		{
			e.ParentElements = Kit.Obj("Elements").transform;
			e.uiButton = button.gameObject;
			e.sprButton = spr.gameObject;
			e.Content = (RectTransform)content.transform;
			e.RandomElement = random;
		});
	}
}
