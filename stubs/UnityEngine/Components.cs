// Stand-in for the Unity engine (not the engine itself): the engine's components src uses — colliders, camera,
// animation, particles and audio. Art, sound and particles are blank placeholders: names and flags, no pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Triggers are checked by Engine each physics step.</summary>
	public class Collider : Component
	{
		internal bool enabledSelf = true;

		public bool enabled
		{
			get { return enabledSelf; }
			set { enabledSelf = value; }
		}
	}

	/// <summary>center and size in the transform's space; overlap is tested on x and y.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	/// <summary>A marker: with one on either side (or a parent), overlapping colliders trigger.</summary>
	public class Rigidbody : Component
	{
	}

	/// <summary>Maps world to screen as NGUI's 2D UI camera does: orthographic, 2 world units high, no perspective.</summary>
	public class Camera : Behaviour
	{
		internal float orthographicSize = 1f;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.AllObjects())
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.isActiveAndEnabled)
					{
						if (go.tag == "MainCamera")
							return cam;
						first = first ?? cam;
					}
				}
				return first;
			}
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x / (orthographicSize * Aspect) * 0.5f + 0.5f, d.y / orthographicSize * 0.5f + 0.5f, d.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float vx = position.x / Screen.width, vy = position.y / Screen.height;
			return transform.position + new Vector3((vx - 0.5f) * 2 * orthographicSize * Aspect, (vy - 0.5f) * 2 * orthographicSize, position.z);
		}
	}

	/// <summary>Legacy animation component: a placeholder that only stops.</summary>
	public class Animation : Behaviour
	{
		internal bool isPlaying;

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AnimationClip : Object
	{
	}

	/// <summary>
	/// Records triggers and runs the animation events the scene gave for each: a method sent to this object
	/// after some seconds, as an animation clip's event would.
	/// </summary>
	public class Animator : Behaviour
	{
		internal readonly List<string> triggers = new List<string>();
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		internal struct AnimationEvent
		{
			public string trigger, method;
			public float time;
		}

		internal void AddEvent(string trigger, float time, string method)
		{
			events.Add(new AnimationEvent { trigger = trigger, time = time, method = method });
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			foreach (AnimationEvent e in events)
				if (e.trigger == name)
				{
					string method = e.method;
					Engine.AddInvoke(this, null, e.time, -1, () => gameObject.SendMessage(method));
				}
		}
	}

	public class ParticleSystem : Component
	{
		internal bool isPlaying;

		public Color startColor { get; set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Component
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing audible: it records what is playing, which the host's show command prints.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip sound)
		{
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		internal Texture2D(string name)
		{
			this.name = name;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Reads text from the Resources folder copied next to the program; a sound is a blank placeholder.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(AudioClip))
				return new AudioClip { name = path } as T;
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			if (typeof(T) != typeof(TextAsset) || !System.IO.File.Exists(file))
				return null;
			return new TextAsset { name = path, text = System.IO.File.ReadAllText(file) } as T;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}

	/// <summary>AddComponent adds the required component first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}
}
