// The host's part: what each Unity scene held (Unity's scene files were never part of the source), built in code.
// After a scene is built, every public field of the game's components that holds a GameObject, a Transform or an
// engine or NGUI component and was left null gets a blank child object of the field's name carrying that component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static partial class Scenes
{
	internal static void Build(string scene)
	{
		prefabs.Clear();
		switch (scene)
		{
			case "Init":
				Init();
				break;
			case "Title":
				Title();
				break;
			case "Lobby":
				Lobby();
				break;
			default:
				Debug.LogError("No scene called " + scene);
				return;
		}
		FillFields();
	}

	/// <summary>The splash: a white sprite over the screen, faded in by InitController.</summary>
	static void Init()
	{
		GameObject root = UIRoot();
		UISprite white = Add<UISprite>(root, "White");
		white.alpha = 0f;
		Add<InitController>(root, "InitController").whiteObj = white.gameObject;
	}

	/// <summary>
	/// The persistent object (built once: CloudControl keeps it across scenes) with the services every scene reaches
	/// through Instance, and the start that signs in and opens the lobby.
	/// </summary>
	static void Title()
	{
		GameObject root = UIRoot();
		if (CloudControl.Instance == null)
		{
			GameObject services = new GameObject("Services");
			services.AddComponent<CloudControl>();
			services.AddComponent<NewsController>();
			services.AddComponent<SoundController>();
			services.AddComponent<AchievementController>();
		}
		Add<TitleController>(root, "TitleController");
	}

	static void Lobby()
	{
		UIRoot();
	}

	// ---- building blocks ----

	/// <summary>NGUI's root: 2 world units per screen height, with the UI camera.</summary>
	static GameObject UIRoot()
	{
		GameObject root = new GameObject("UI Root");
		root.transform.localScale = Vector3.one * (2f / Screen.height);
		GameObject camera = Child(root, "Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		return root;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	// ---- the field-filling rule ----

	static readonly Type[] nguiTypes =
	{
		typeof(UIRect), typeof(UITweener), typeof(UIButton), typeof(UIToggle), typeof(UIGrid), typeof(UIScrollView),
		typeof(UIDragScrollView), typeof(UICenterOnChild), typeof(UISpriteAnimation), typeof(UIFont), typeof(UICamera)
	};

	static bool IsPlaceholderType(Type t)
	{
		return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
			&& (t.Namespace == "UnityEngine" || nguiTypes.Any(n => n.IsAssignableFrom(t))));
	}

	static void FillFields()
	{
		IEnumerable<GameObject> built = Engine.AllObjects().Where(go => !Engine.persistent.Contains(go.transform.root.gameObject));
		foreach (GameObject go in built.Concat(prefabs.SelectMany(Tree)).ToList())
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour && !IsPlaceholderType(c.GetType()))
					Fill(c, go);
	}

	static void Fill(object owner, GameObject go)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object value = f.GetValue(owner);
			if (value == null && IsPlaceholderType(f.FieldType))
			{
				GameObject blank = Child(go, f.Name);
				f.SetValue(owner, f.FieldType == typeof(GameObject) ? blank : f.FieldType == typeof(Transform) ? blank.transform : blank.AddComponent(f.FieldType));
			}
			else if (f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.IsClass && !(f.FieldType.Namespace ?? string.Empty).StartsWith("System"))
			{
				// Unity's serializer makes every serializable object a scene holds.
				if (value == null)
					f.SetValue(owner, value = Activator.CreateInstance(f.FieldType));
				Fill(value, go);
			}
		}
	}

	// ---- prefabs ----

	static readonly List<GameObject> prefabs = new List<GameObject>();

	static GameObject Prefab(string name)
	{
		GameObject go = Engine.Prefab(name);
		prefabs.Add(go);
		return go;
	}

	static IEnumerable<GameObject> Tree(GameObject go)
	{
		return new[] { go }.Concat(go.transform.children.SelectMany(c => Tree(c.gameObject)));
	}
}
