/*
 * Fills the LocationManager that BuildCore made with empty lists, its Location and InstObjects
 * parents, and one registered template for every element name in LocationElements. It then builds
 * the location editor's UI under Canvas: a hidden menu holding a single template button, which
 * EditorGame receives, and a LocationEditor that holds a hidden Garbage parent and a selection
 * marker template. BuildEditor must run after BuildCore and after Canvas is set, because it looks
 * up LocationManager by name. LocationElement decides which children and components a template
 * gets, going only by the element's name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The location editor (profile Editor) and what a location reaches: the location elements that
/// Resources.LoadAll returns and LocationManager's parents.
/// </summary>
public static partial class GameScene
{
	/// <summary>Resources folder (LocationManager.InitInstObjects) and the element names in it.</summary>
	static readonly string[][] LocationElements =
	{
		new[] { "DownElement", "Road", "Underlay" },
		new[] { "UpElement", "BlockerCave", "BlockerCave2", "BlockerCave3", "BlockerWood", "BlockerWood2", "BlockerWood3", "DoorQuets", "DoorQuetsWater",
			"Coin_bonus1", "Chisel_bonus1", "Turns_bonus1", "Stairs", "Sectret_entrance1", "Debry1", "DoorBlue", "DoorGreen", "DoorRed", "GlobalObstacle",
			"KeyBlue", "KeyGreen", "KeyRed", "TreasureСhest" },
		new[] { "FreeElement", "CaveDecor_m0" },
		new[] { "UpElement2", "Pokemon", "BabyBird", "Dragon2", "Driada", "GreenBee", "RedDragon", "Tom_cat1", "Tom_cat2",
			"EntranceDown", "EntranceLeft", "EntranceRight", "ExitLeft", "ExitRight" },
	};

	static void BuildEditor()
	{
		// GameObject.Find returns only an active object with this name, so this needs BuildCore's
		// LocationManager; without it GetComponent throws a NullReferenceException here.
		var lm = GameObject.Find("LocationManager").GetComponent<LocationManager>();
		lm.lstActive = new List<string>();
		lm.lstCave = new List<string>();
		lm.lstFree = new List<string>();
		lm.lstCave2 = new List<string>();
		lm.Location = Kit.Obj("Location").transform;
		lm.InstObjectsParent = Kit.Obj("InstObjects").transform;
		// Item 0 of each row is the folder, which is why i starts at 1. Every other name is
		// registered under "Location/" plus that folder; for example, the first row registers Road
		// and then Underlay under "Location/DownElement".
		foreach (var folder in LocationElements)
			for (int i = 1; i < folder.Length; i++)
				Resources.Register("Location/" + folder[0], LocationElement(folder[i]));
		// Index 0 is taken as the road template and index 1 as the underlay, which is the order in
		// which the DownElement row registers them.
		lm.RoadCheckInst = (GameObject)Resources.LoadAll("Location/DownElement")[0];
		lm.UnderlayInst = (GameObject)Resources.LoadAll("Location/DownElement")[1];

		var editor = Kit.Ui("EditorGame", Canvas);
		// The menu starts hidden, so EditorGame has to show it.
		var menu = Kit.Ui("Menu", editor.transform, false);
		var content = Kit.Ui("Content", menu.transform);
		var button = Kit.Btn("uiButton", content.transform, null);
		var spr = Kit.Img("Spr", button.transform);
		Kit.Label("tmButtonName", button.transform);
		// The template button's click goes to the Press method of an EditorPressButton added to
		// the button's own object.
		button.onClick.AddListener(button.gameObject.AddComponent<EditorPressButton>().Press);
		Kit.Add<EditorGame>(editor, e =>
		{
			e.Menu = menu;
			e.uiButton = button.gameObject;
			e.sprButton = spr.gameObject;
			e.Content = (RectTransform)content.transform;
			e.tmCurElement = Kit.Label("tmCurElement", editor.transform);
		});
		// A prefab never wakes. The marker carries only an "spr" sprite child and is handed to
		// LocationEditor as instSelected.
		var marker = Kit.Prefab("Selected");
		Kit.Spr("spr", marker.transform);
		Kit.Add<LocationEditor>("LocationEditor", l =>
		{
			// The Garbage parent is created inactive, so nothing placed under it is active in the
			// hierarchy.
			l.Garbage = Kit.Obj("Garbage", l.transform, false).transform;
			l.instSelected = marker;
			l.tmSelectedobject = Kit.Label("tmSelectedobject", editor.transform);
		}, editor.transform);
	}

	/// <summary>
	/// An element with the children and components the location code reaches: "spr" (with
	/// ChangeTexture where the texture varies), the doors' Animator and Door1_center/FX_DoorQuest,
	/// the keys' and chest's animated child, Match3Activated, LocationActivated, the bonuses' shadows.
	/// </summary>
	static GameObject LocationElement(string name)
	{
		var e = Kit.Prefab(name);
		var spr = Kit.Spr("spr", e.transform);
		// These three elements get a ChangeTexture with three sprites: their own blank and two
		// more named with _1 and _2, for example Road, Road_1 and Road_2.
		if (name == "Road" || name == "Underlay" || name == "CaveDecor_m0")
			Kit.Add<ChangeTexture>(spr.gameObject, c => c.arSprites = new[] { spr.sprite, Kit.Blank(name + "_1"), Kit.Blank(name + "_2") });
		// This matches DoorQuets, DoorQuetsWater, DoorBlue, DoorGreen, DoorRed and GlobalObstacle.
		// Each gets an Animator on the root and the nested child path Door1_center/FX_DoorQuest.
		if (name.StartsWith("Door") || name == "GlobalObstacle")
		{
			e.AddComponent<Animator>();
			Kit.Obj("FX_DoorQuest", Kit.Obj("Door1_center", e.transform).transform);
		}
		if (name == "DoorQuets" || name == "DoorQuetsWater" || name == "Debry1")
			e.AddComponent<Match3Activated>();
		if (name == "Stairs" || name == "Sectret_entrance1")
			e.AddComponent<LocationActivated>();
		if (name == "DoorQuetsWater")
			Kit.Obj("FX_WaterFall", e.transform);
		// Picks the name of the animated child: Debry1 gets Debry1_object, KeyBlue, KeyGreen and
		// KeyRed get anim, and the chest gets Chest1. Every other name gets none. The chest is
		// compared with the exact spelling used in LocationElements.
		string anim = name == "Debry1" ? "Debry1_object" : name.StartsWith("Key") ? "anim" : name == "TreasureСhest" ? "Chest1" : null;
		if (anim != null)
			Kit.Obj(anim, e.transform).AddComponent<Animator>();
		// Coin_bonus1, Chisel_bonus1 and Turns_bonus1 each get a Shadow child, and Chisel_bonus1
		// also gets a second one, Shadow 1.
		if (name.EndsWith("_bonus1"))
			Kit.Obj("Shadow", e.transform);
		if (name == "Chisel_bonus1")
			Kit.Obj("Shadow 1", e.transform);
		return e;
	}
}
