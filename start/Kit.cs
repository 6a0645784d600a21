/*
 * Builds objects by writing the stub's internal fields directly. Each builder sets m_Active
 * itself, so no OnEnable or OnDisable transition runs, and it parents with SetParentLocal, which
 * keeps the local position unchanged. Objects are made active or inactive before any component is
 * added, so a component on an inactive object is not woken. Add runs its init callback straight
 * after AddComponent and returns the component.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builders for the objects a scene file would hold: objects, UI elements and blank placeholder art.
/// </summary>
public static class Kit
{
	public static GameObject Obj(string name, Transform parent = null, bool active = true, Vector3? localPosition = null)
	{
		// The object gets a RectTransform only when its parent is a RectTransform, so objects
		// under UI get one and objects under plain transforms do not.
		var go = new GameObject(name, parent != null && parent is RectTransform);
		if (parent != null) go.transform.SetParentLocal(parent);
		if (localPosition.HasValue) go.transform.localPosition = localPosition.Value;
		// Setting the flag directly skips SetActive's transition.
		go.m_Active = active;
		return go;
	}

	public static GameObject Ui(string name, Transform parent, bool active = true)
	{
		// UI objects always get a RectTransform, even when they have no parent.
		var go = new GameObject(name, true);
		if (parent != null) go.transform.SetParentLocal(parent);
		go.m_Active = active;
		return go;
	}

	/// <summary>A template that is not part of the scene: it never wakes and is only cloned.</summary>
	public static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		// With asset set and no parent, activeInHierarchy is false, so components added to the
		// prefab are not woken.
		go.asset = true;
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
	{
		var c = go.AddComponent<T>();
		if (init != null) init(c);
		return c;
	}

	public static T Add<T>(string name, Action<T> init = null, Transform parent = null, bool active = true) where T : Component
	{
		return Add(Obj(name, parent, active), init);
	}

	public static Text Label(string name, Transform parent, string text = "", bool active = true)
	{
		var t = Ui(name, parent, active).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Img(string name, Transform parent, bool active = true)
	{
		var i = Ui(name, parent, active).AddComponent<Image>();
		// The placeholder sprite takes the object's name.
		i.sprite = Blank(name);
		return i;
	}

	public static Button Btn(string name, Transform parent, UnityAction onClick, bool active = true)
	{
		var go = Ui(name, parent, active);
		var img = go.AddComponent<Image>();
		var b = go.AddComponent<Button>();
		// The button's own Image becomes its target graphic. That Image has no sprite assigned.
		b.targetGraphic = img;
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Slider Slide(string name, Transform parent, UnityAction onChange)
	{
		var s = Ui(name, parent).AddComponent<Slider>();
		// The slider's float is dropped and only the action is called.
		if (onChange != null) s.onValueChanged.AddListener(v => onChange());
		return s;
	}

	public static Sprite Blank(string name) { return Sprite.Blank(name); }

	public static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

	public static SpriteRenderer Spr(string name, Transform parent, bool active = true)
	{
		var r = Obj(name, parent, active).AddComponent<SpriteRenderer>();
		r.sprite = Blank(name);
		return r;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, int layer = 0)
	{
		var b = go.AddComponent<BoxCollider>();
		b.size = size;
		// This sets the layer of the whole object, not only of the collider.
		go.layer = layer;
		return b;
	}
}
