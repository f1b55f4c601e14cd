/*
 * Provides small builders for GameObjects, UI elements, labels, buttons, 4x4 textures,
 * Standard-shader materials and box colliders. Each builder returns the new object or component,
 * so calls can be nested. Positions are always local: the object is parented with
 * worldPositionStays false before its localPosition is set. Label and Btn build on UI, and Pulse
 * builds on Btn.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small builders for what a scene or prefab file holds: objects, UI, buttons with persistent calls.
/// </summary>
public static class Make
{
	public static GameObject Obj(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		// A null or destroyed parent tests false, so the object stays at the scene root and x, y,
		// z become its world position.
		if (parent)
			go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f) where T : Component
	{
		return Obj(parent, name, x, y, z).AddComponent<T>();
	}

	public static GameObject UI(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		// Giving RectTransform at creation makes transform a RectTransform from the start.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent)
			go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	public static T UI<T>(GameObject parent, string name, float x = 0f, float y = 0f) where T : Component
	{
		return UI(parent, name, x, y).AddComponent<T>();
	}

	public static Text Label(GameObject parent, string name, string text, float x = 0f, float y = 0f, int tableId = 0)
	{
		Text label = UI<Text>(parent, name, x, y);
		label.text = text;
		// Only a positive tableId attaches N5UITextFromTable; 0, the default, keeps the text as
		// given.
		if (tableId > 0)
			label.gameObject.AddComponent<N5UITextFromTable>().tableId = tableId;
		return label;
	}

	public static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// A button named after the method it calls on target.
	public static Button Btn(GameObject parent, Component target, string method, float x = 0f, float y = 0f, string arg = null)
	{
		// The object is named after the method, so two buttons calling the same method share a
		// name.
		GameObject go = UI(parent, method, x, y);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddPersistent(target, method, arg);
		return button;
	}

	/// Button with the pulse TweenScale that N5GameMaster.TweenEnableButton drives.
	public static Button Pulse(GameObject parent, Component target, string method, float x, float y)
	{
		Button button = Btn(parent, target, method, x, y);
		TweenScale tween = button.gameObject.AddComponent<TweenScale>();
		tween.from = Vector3.one;
		// The scale pulses between 1 and 1.025, and the tween starts disabled.
		tween.to = Vector3.one * 1.025f;
		tween.enabled = false;
		return button;
	}

	public static Texture Tex(string name)
	{
		Texture2D tex = new Texture2D(4, 4);
		tex.name = name;
		return tex;
	}

	public static Material Mat(string name)
	{
		Material mat = new Material(Shader.Find("Standard"));
		mat.name = name;
		return mat;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}
}
