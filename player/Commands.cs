// The host's commands: what a player does to the running game (wait, tap, keys, show, load, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Commands
{
	/// <summary>Runs one command line; false ends the program.</summary>
	internal static bool Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string arg = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "wait":
				Engine.RunSeconds(double.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "tap":
				Engine.Call(() => Tap(arg, words.Skip(2).ToArray()));
				break;
			case "key":
				Input.Press(Key(arg));
				Engine.RunFrames(1);
				Input.Release(Key(arg));
				Engine.RunFrames(1);
				break;
			case "hold":
				Input.Press(Key(arg));
				break;
			case "release":
				Input.Release(Key(arg));
				break;
			case "show":
				Show();
				break;
			case "load":
				Engine.Call(() => Application.LoadLevel(arg));
				Engine.RunFrames(1);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name);
	}

	/// <summary>
	/// A player's tap: the button on the screen wired to Type.Method runs it (Type.Method@word: the one whose path, or
	/// the ids the code gave its handler's component, hold the word); a disabled or hidden button does nothing. Without
	/// a wired button, only NGUI's OnClick message reaches an object of that type on the screen (a toggle).
	/// </summary>
	static void Tap(string handler, string[] args)
	{
		string[] parts = handler.Split('@');
		int dot = parts[0].LastIndexOf('.');
		string typeName = parts[0].Substring(0, Math.Max(dot, 0)), method = parts[0].Substring(dot + 1);
		Func<Component, MonoBehaviour, bool> named = (c, target) => parts.Length == 1 || Path(c.transform).Contains(parts[1]) || Ids(target).Contains(parts[1]);
		Func<EventDelegate, bool> wired = d => d.target && d.target.GetType().Name == typeName && d.methodName == method;
		UIButton[] buttons = Engine.AllObjects().Select(g => g.GetComponent<UIButton>()).Where(b => b != null && b.onClick.Any(wired)).ToArray();
		if (buttons.Length == 0 && method == "OnClick")
		{
			Component target = Engine.AllObjects().Where(g => g.activeInHierarchy && OnScreen(g))
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == typeName && named(c, c));
			if (target == null)
				Console.WriteLine("tap: no " + typeName + " on the screen");
			else
				target.gameObject.SendMessage(method);
			return;
		}
		if (buttons.Length == 0)
		{
			Console.WriteLine("tap: no button is wired to " + handler);
			return;
		}
		UIButton button = buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && OnScreen(b.gameObject) && named(b, b.onClick.First(wired).target));
		if (button == null)
			Console.WriteLine("tap: no button for " + handler + " is shown");
		else if (!button.isEnabled)
			Console.WriteLine("tap: the button for " + handler + " is disabled");
		else
			Call(button.onClick.First(wired).target, method, args);
	}

	/// <summary>The ids the code gave a component and the data it holds (a material's, an offer's, a hero's): they tell apart the rows one prefab makes.</summary>
	static IEnumerable<string> Ids(object owner, bool deeper = true)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			object value = f.GetValue(owner);
			if (value is string id && f.Name.EndsWith("id", StringComparison.OrdinalIgnoreCase))
				yield return id;
			else if (deeper && value != null && !(value is UnityEngine.Object) && f.FieldType.IsClass && f.FieldType.Namespace != "System")
				foreach (string inner in Ids(value, false))
					yield return inner;
		}
	}

	static void Call(MonoBehaviour target, string method, string[] args)
	{
		MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
		if (m == null)
		{
			Console.WriteLine("tap: " + target.GetType().Name + " has no " + method + " taking " + args.Length);
			return;
		}
		object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
	}

	static object Convert(string word, Type type)
	{
		if (type == typeof(GameObject))
			return GameObject.Find(word);
		if (type.IsEnum)
			return Enum.Parse(type, word);
		return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The screen: the loaded scene, the music playing, every active label on screen as path: text, and every bar as path: percent.</summary>
	static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		string[] music = Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<AudioSource>())
			.Where(a => a != null && a.isPlaying && a.loop && a.clip != null).Select(a => a.clip.name).ToArray();
		Console.WriteLine("music: " + (music.Length == 0 ? "none" : string.Join(", ", music)) + (AudioListener.volume > 0 ? string.Empty : " (muted)"));
		foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy))
		{
			UILabel label = go.GetComponent<UILabel>();
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			string text = bar != null ? (int)Math.Round(bar.value * 100) + "%" : label != null && label.enabled && label.alpha > 0f ? label.text : null;
			if (!string.IsNullOrEmpty(text) && OnScreen(go))
				Console.WriteLine(Path(go.transform) + ": " + text.Replace("\n", " / "));
		}
	}

	static bool OnScreen(GameObject go)
	{
		Camera cam = UICamera.currentCamera ?? Camera.main;
		Vector3 v = cam == null ? new Vector3(0.5f, 0.5f, 0) : cam.WorldToViewportPoint(go.transform.position);
		return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
