// Starts the game as the player does (same engine stand-in, same Scenes.cs), in a fresh temporary GAME_DATA, with every
// static of the game and its stand-ins back at its starting value, as in a new process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

sealed class Game : IDisposable
{
	static List<(FieldInfo field, object value, object[] items)> statics;
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();
	public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>Boots at Init; seed may put files in the data folder first.</summary>
	public Game(Action<string> seed = null)
	{
		ResetStatics();
		Directory.CreateDirectory(Data);
		Environment.SetEnvironmentVariable("GAME_DATA", Data);
		seed?.Invoke(Data);
		Console.SetOut(log);
		Engine.Boot("Init", Scenes.Build);
	}

	/// <summary>Quits and starts again on the same data folder, as a new process.</summary>
	public void Restart()
	{
		ResetStatics();
		Engine.Boot("Init", Scenes.Build);
	}

	public string Log
	{
		get { return log.ToString(); }
	}

	/// <summary>Runs player commands; answers what they printed.</summary>
	public string Run(params string[] commands)
	{
		int from = log.GetStringBuilder().Length;
		foreach (string c in commands)
			Commands.Run(c);
		return log.ToString().Substring(from);
	}

	public static NorriLix.PlayerProfile Player
	{
		get { return (NorriLix.PlayerProfile)NorriLix.Local.GetProfile(typeof(NorriLix.PlayerProfile)); }
	}

	public T Find<T>() where T : Component
	{
		return Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(Data, true);
	}

	static void ResetStatics()
	{
		if (statics == null)
		{
			Type[] types = typeof(Engine).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
			foreach (Type t in types)
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			statics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral)
				.Select(f => { object v = f.GetValue(null); return (f, v, Items(v)); })
				.ToList();
		}
		foreach ((FieldInfo field, object value, object[] items) in statics)
		{
			if (!field.IsInitOnly)
				field.SetValue(null, value);
			if (items == null)
				continue;
			value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
			foreach (object item in items)
				if (value is IDictionary d)
					d.Add(((DictionaryEntry)item).Key, ((DictionaryEntry)item).Value);
				else
					value.GetType().GetMethod("Add").Invoke(value, new[] { item });
		}
	}

	static object[] Items(object v)
	{
		if (v is IDictionary d)
		{
			List<object> entries = new List<object>();
			for (IDictionaryEnumerator it = d.GetEnumerator(); it.MoveNext();)
				entries.Add(it.Entry);
			return entries.ToArray();
		}
		if (v is IEnumerable e && !(v is string) && v.GetType().GetMethod("Clear", Type.EmptyTypes) != null)
			return e.Cast<object>().ToArray();
		return null;
	}

	/// <summary>The statics are recorded when the tests load, before any game code runs.</summary>
	[ModuleInitializer]
	internal static void RecordStatics()
	{
		ResetStatics();
	}
}

/// <summary>What a test puts in the data folder before the game starts.</summary>
static class Seed
{
	/// <summary>This week's number on the server (weeks from Monday 5 January 1970, UTC).</summary>
	internal static readonly long Week = (DateTime.UtcNow - new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc)).Ticks / TimeSpan.FromDays(7).Ticks;

	/// <summary>social.json: the player "me" (Mia Ko) with friends f1..fN and the given gift requests.</summary>
	internal static void Account(string data, int friends, string gifts = "")
	{
		string list = string.Join(",", Enumerable.Range(1, friends).Select(i => "{\"id\":\"f" + i + "\",\"firstName\":\"F" + i + "\",\"lastName\":\"L\"}"));
		File.WriteAllText(Path.Combine(data, "social.json"), "{\"id\":\"me\",\"firstName\":\"Mia\",\"lastName\":\"Ko\",\"friends\":[" + list + "],\"gifts\":[" + gifts + "]}");
	}

	internal static void Server(string data, string json)
	{
		File.WriteAllText(Path.Combine(data, "parse.json"), json);
	}

	/// <summary>Profile inventory entries (materials, boosts).</summary>
	internal static string Items(params (string id, int amount)[] items)
	{
		return string.Concat(items.Select(i => "<InventoryItemData ID=\"" + i.id + "\"><Amount>" + i.amount + "</Amount></InventoryItemData>"));
	}

	/// <summary>An owned hero at level 1 with its exp, bought steps and caps (atk, hp, energy).</summary>
	internal static string Hero(string nameId, int natk = 0, int nhp = 0, int nenergy = 0, int exp = 0)
	{
		return "<HeroProfileData ID=\"" + nameId + "_1\" NameID=\"" + nameId + "\"><Level>1</Level><Exp>" + exp + "</Exp><Natk>" + natk + "</Natk><Nhp>" + nhp
			+ "</Nhp><Nenergy>" + nenergy + "</Nenergy><MaxNatk>1</MaxNatk><MaxNhp>1</MaxNhp><MaxNenergy>1</MaxNenergy></HeroProfileData>";
	}

	/// <summary>The new player's profile with some elements' content replaced: field, inner XML, field, inner XML...</summary>
	internal static void Profile(string data, params object[] fieldsAndValues)
	{
		string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "PlayerProfile.xml"));
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			string field = (string)fieldsAndValues[i];
			xml = Regex.Replace(xml, "<" + field + " />|<" + field + ">.*?</" + field + ">", "<" + field + ">" + fieldsAndValues[i + 1] + "</" + field + ">", RegexOptions.Singleline);
		}
		File.WriteAllText(Path.Combine(data, "PlayerProfile.xml"), xml);
	}
}
