// Stand-in for the Unity engine (not the engine itself): what a coroutine yields, and UnityEngine.Events.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>What StartCoroutine hands back; yielding it waits for that coroutine to end.</summary>
	public sealed class Coroutine
	{
		internal Engine.CoroutineState state;
	}

	/// <summary>Reads file: addresses at once; its texture is a blank placeholder named after the file.</summary>
	public class WWW
	{
		readonly string url;

		public WWW(string url)
		{
			this.url = url;
			Uri uri = new Uri(url);
			if (!uri.IsFile || !File.Exists(uri.LocalPath))
				Engine.WriteLine("WWW: cannot read " + url);
		}

		public Texture2D texture
		{
			get { return new Texture2D(Path.GetFileNameWithoutExtension(new Uri(url).LocalPath)); }
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}
}
