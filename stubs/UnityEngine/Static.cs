// Stand-in for the Unity engine (not the engine itself): the static services src calls (Time, Random, Debug,
// Application, PlayerPrefs, Input, Screen).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>1/60 s in a frame, the 0.02 s fixed step inside FixedUpdate.</summary>
		public static float deltaTime
		{
			get { return Engine.inFixedStep ? Engine.FixedStep : Engine.FrameStep; }
		}

		internal static float time
		{
			get { return (float)Engine.Now; }
		}
	}

	/// <summary>Seeded on each start, so runs repeat.</summary>
	public static class Random
	{
		internal static System.Random generator = new System.Random(Engine.Seed);

		/// <summary>max excluded.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}

		/// <summary>max included.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}

		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here; in Unity it is true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message)
		{
			Engine.WriteLine(message + string.Empty);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogError(object message)
		{
			Engine.WriteLine("Error: " + message);
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>The GAME_DATA folder (default ~/.game-data): the device's storage and the stand-in servers' disks.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
		}

		public static string loadedLevelName
		{
			get { return Engine.loadedLevel; }
		}

		/// <summary>The servers are stand-ins in this process: always reachable.</summary>
		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>
		/// Only writes the address to the output here; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Engine.WriteLine("OpenURL: " + url);
		}
	}

	/// <summary>Kept in playerprefs.json in the data folder.</summary>
	public static class PlayerPrefs
	{
		static string File
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		static Dictionary<string, int> Load()
		{
			return System.IO.File.Exists(File)
				? JsonSerializer.Deserialize<Dictionary<string, int>>(System.IO.File.ReadAllText(File))
				: new Dictionary<string, int>();
		}

		public static bool HasKey(string key)
		{
			return Load().ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return Load().TryGetValue(key, out int value) ? value : 0;
		}

		/// <summary>
		/// Each call rewrites the whole file at once here; Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Load();
			prefs[key] = value;
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
		}
	}

	public enum KeyCode
	{
		B, E, H, M, R, S, Y, Space, LeftShift, UpArrow, DownArrow
	}

	/// <summary>Keys are fed by the host.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		internal static void Press(KeyCode key)
		{
			if (held.Add(key))
				down.Add(key);
		}

		internal static void Release(KeyCode key)
		{
			if (held.Remove(key))
				up.Add(key);
		}
	}

	/// <summary>
	/// A fixed 1280 by 720 here; Unity reports the real screen or window size.
	/// </summary>
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}
}
