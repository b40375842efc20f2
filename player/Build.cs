using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code, as the engine would from scene files: objects, UI elements and
/// the serialized fields that the scripts read.
/// </summary>
static class Build
{
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Obj<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>A UI object with a RectTransform of the given size.</summary>
	public static GameObject UI(string name, Transform parent, float w = 100, float h = 40, float x = 0, float y = 0)
	{
		var go = Obj(name, parent, x, y);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		go.layer = 5;
		go.tag = "UI";
		return go;
	}

	public static GameObject Panel(string name, Transform parent, bool active = false)
	{
		var go = UI(name, parent, 800, 600);
		go.AddComponent<Image>();
		go.tag = "Panel";
		go.SetActive(active);
		return go;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = UI(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
	{
		var go = UI(name, parent);
		go.AddComponent<Image>();
		var b = go.AddComponent<Button>();
		if (onClick != null)
		{
			b.onClick.AddListener(onClick);
		}
		if (label != null)
		{
			Text("Text", go.transform, label);
		}
		return b;
	}

	public static Slider Slider(string name, Transform parent, float value = 1)
	{
		var s = UI(name, parent).AddComponent<Slider>();
		s.value = value;
		return s;
	}

	public static Animator Animator(GameObject go)
	{
		return go.AddComponent<Animator>();
	}

	/// <summary>Sets a field (private ones too, in any base class) as the inspector would.</summary>
	public static T Set<T>(this T target, string field, object value)
	{
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			var f = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(f.IsStatic ? null : target, value);
				return target;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>A blank placeholder clip or sprite named after what it stands for.</summary>
	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}
}
