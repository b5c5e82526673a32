// Stand-in for the Unity engine (not the engine itself): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		/// <summary>A prefab (an asset): it never wakes or runs; Instantiate copies it into the scene.</summary>
		internal bool isPrefab;
		internal string tag = "Untagged";
		readonly Transform trf;

		internal GameObject(string name)
		{
			this.name = name;
			trf = new Transform();
			trf.owner = this;
			components.Add(trf);
			Engine.roots.Add(this);
		}

		public Transform transform
		{
			get { return trf; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		internal bool activeInHierarchy
		{
			get { return activeSelfValue && (trf.parent == null || trf.parent.gameObject.activeInHierarchy); }
		}

		internal bool IsAsset
		{
			get { return trf.root.gameObject.isPrefab; }
		}

		/// <summary>A destroyed object can't be shown or hidden: it throws, as in Unity.</summary>
		public void SetActive(bool value)
		{
			if (destroyed)
				throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Engine.ActiveChanged(this, was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return default(T);
		}

		/// <summary>Components on this object and its children that are active (inactive objects are skipped).</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T t && !c.destroyed)
					found.Add(t);
			foreach (Transform child in go.trf.children)
				Collect(child.gameObject, found);
		}

		/// <summary>The first active object with that name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllObjects())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		internal T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!HasComponent(req.type))
					AddComponent(req.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Wake(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			Engine.Track(c);
		}

		bool HasComponent(Type type)
		{
			return components.Exists(c => type.IsInstanceOfType(c));
		}

		/// <summary>Calls the named method on every behaviour of this object that has it.</summary>
		internal void SendMessage(string methodName)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					Engine.Send(mb, methodName);
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}
}
