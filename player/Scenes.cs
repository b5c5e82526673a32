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
		leftNull.Clear();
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
			case "Moeye":
				Moeye();
				break;
			case "RobotChick1":
				RobotChick1();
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

	/// <summary>A child object; with active false it starts hidden (SetActive(true) shows it).</summary>
	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>A panel the code shows by moving it to the origin: it starts far above the screen.</summary>
	static GameObject Away(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = Vector3.up * 10000;
		return go;
	}

	/// <summary>A button wired to a handler of the target, as a scene wires its onClick.</summary>
	static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton button = Add<UIButton>(parent, name);
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>A one-shot sprite animation, off until the code plays it.</summary>
	static UISpriteAnimation Effect(GameObject parent, string name)
	{
		UISpriteAnimation fx = Add<UISpriteAnimation>(parent, name);
		fx.loop = false;
		fx.gameObject.SetActive(false);
		return fx;
	}

	/// <summary>A hero's ship: its animation states (normal_idle; pajoy also normal_up, normal_down) and its skill effects.</summary>
	static CharacterAnimationControl Ship(GameObject parent, PlayerType type)
	{
		CharacterAnimationControl ship = Add<CharacterAnimationControl>(parent, type.ToString());
		ship.playerType = type;
		ship.animationList = new List<CharacterAnimInfoScript>();
		foreach (string state in type == PlayerType.pajoy ? new[] { "idle", "up", "down" } : new[] { "idle" })
		{
			CharacterAnimInfoScript anim = Add<CharacterAnimInfoScript>(ship.gameObject, "normal_" + state);
			anim.shipAnim = Add<UISpriteAnimation>(anim.gameObject, "ship");
			ship.animationList.Add(anim);
		}
		GameObject skills = ship.gameObject;
		ship.noonSkill = new NoonSkillFx
		{
			fx1 = Effect(skills, "noonFx1"), fx2 = Effect(skills, "noonFx2"), fx3 = Effect(skills, "noonFx3"),
			transformAnim = Effect(skills, "noonTransform"), skill = Effect(skills, "noonSkill")
		};
		ship.heartRockerSkill = new HeartRockerSkill { skill = Effect(skills, "heartRockerSkill") };
		ship.nakSkill = new HeartRockerSkill { skill = Effect(skills, "nakSkill") };
		ship.fireFxAnim = Add<UISpriteAnimation>(skills, "fireFxAnim");
		ship.fireFxAnim.loop = false;
		return ship;
	}

	/// <summary>The five ships of LobbyShowHeroScript, one shown at a time.</summary>
	static LobbyShowHeroScript ShowHero(GameObject parent, string name)
	{
		LobbyShowHeroScript show = Add<LobbyShowHeroScript>(parent, name);
		show.pajoy = Ship(show.gameObject, PlayerType.pajoy);
		show.hrk = Ship(show.gameObject, PlayerType.heartrocker);
		show.nak = Ship(show.gameObject, PlayerType.nak);
		show.noon = Ship(show.gameObject, PlayerType.noon);
		show.bear = Ship(show.gameObject, PlayerType.bear);
		return show;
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

	static readonly List<(object owner, string field)> leftNull = new List<(object, string)>();

	/// <summary>A field the scene leaves null, because the code assigns it at run time or tests it for null.</summary>
	static void LeaveNull(object owner, string field)
	{
		leftNull.Add((owner, field));
	}

	static void Fill(object owner, GameObject go)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object value = f.GetValue(owner);
			if (value == null && IsPlaceholderType(f.FieldType) && !leftNull.Contains((owner, f.Name)))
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
