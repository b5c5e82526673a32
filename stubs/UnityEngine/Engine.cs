// Stand-in for the Unity engine (not the engine itself): the headless player loop on a simulated clock —
// frames, messages by name, Invoke, coroutines, activation, Instantiate, Destroy, triggers and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal static class Engine
	{
		// The clock counts 1/300 s: a frame is 5 ticks (60 a second), a physics step 6 (0.02 s).
		const int TicksPerSecond = 300, FrameTicks = 5, FixedTicks = 6;
		internal const float FrameStep = 1f / 60, FixedStep = 0.02f;
		internal const int Seed = 1;

		static long ticks, fixedTicks;
		static int frameCount;
		internal static bool inFixedStep;
		static int suspendWake;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly HashSet<GameObject> persistent = new HashSet<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<BoxCollider> colliders = new List<BoxCollider>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly MainLoop mainLoop = new MainLoop();
		static long invokeOrder;

		internal static string pendingLevel, loadedLevel;
		/// <summary>The host's part: builds what the named scene holds.</summary>
		internal static Action<string> sceneBuilder;

		internal static double Now
		{
			get { return (double)ticks / TicksPerSecond; }
		}

		internal sealed class Invocation
		{
			public Component target;
			public string method;
			public double due, rate;
			public long order;
			public Action action;
		}

		internal sealed class CoroutineState
		{
			public MonoBehaviour owner;
			public IEnumerator root;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public bool done;
			public int resumeFrame;
			public double resumeAt = -1;
			public CoroutineState waitFor;
		}

		/// <summary>Runs task continuations on the main loop: each is queued and run between frames.</summary>
		sealed class MainLoop : TaskScheduler
		{
			readonly Queue<Task> queue = new Queue<Task>();

			protected override void QueueTask(Task task) { queue.Enqueue(task); }
			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }
			protected override IEnumerable<Task> GetScheduledTasks() { return queue; }

			public void Run(Action action)
			{
				Task work = new Task(action);
				work.Start(this);
				while (queue.Count > 0)
					TryExecuteTask(queue.Dequeue());
				if (work.IsFaulted)
					LogException(work.Exception.InnerException);
			}
		}

		// ---- the host's calls ----

		/// <summary>Starts at the named scene with a fresh clock.</summary>
		internal static void Boot(string scene, Action<string> builder)
		{
			sceneBuilder = builder;
			// A fixed seed makes every run draw the same sequence of numbers; Unity seeds its
			// generator differently each run.
			Random.generator = new System.Random(Seed);
			mainLoop.Run(() => LoadScene(scene));
		}

		/// <summary>Runs the action on the main loop, as a tap or a call from the host.</summary>
		internal static void Call(Action action)
		{
			mainLoop.Run(() => Protect(action));
		}

		internal static void RunSeconds(double seconds)
		{
			RunFrames((long)Math.Round(seconds * 60));
		}

		internal static void RunFrames(long frames)
		{
			for (; frames > 0; frames--)
				mainLoop.Run(Frame);
		}

		internal static void WriteLine(string text)
		{
			Console.Out.WriteLine(text.Replace("\r\n", " ").Replace('\n', ' '));
		}

		internal static void LogException(Exception e)
		{
			// Where it happened: the first frame outside the framework's own code.
			string[] frames = e.StackTrace?.Split('\n').Select(f => f.Trim()).ToArray() ?? new string[0];
			string at = frames.FirstOrDefault(f => !f.StartsWith("at System.")) ?? frames.FirstOrDefault();
			WriteLine(e.GetType().Name + ": " + e.Message + (at != null ? " " + at : string.Empty));
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Tree(root))
					yield return go;
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject d in Tree(child.gameObject))
					yield return d;
		}

		/// <summary>A prefab: an asset that never runs and that Instantiate copies.</summary>
		internal static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name) { isPrefab = true };
			roots.Remove(go);
			return go;
		}

		// ---- the frame ----

		static void Frame()
		{
			frameCount++;
			// Each frame moves the clock on by exactly 1/60 s, however much real time passes; in
			// Unity a frame's length follows the real frame rate.
			ticks += FrameTicks;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			while (fixedTicks + FixedTicks <= ticks)
			{
				fixedTicks += FixedTicks;
				inFixedStep = true;
				Broadcast("FixedUpdate");
				inFixedStep = false;
				Triggers();
			}
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("LateUpdate");
			DestroyQueued();
			Input.down.Clear();
			Input.up.Clear();
			if (pendingLevel != null)
				LoadScene(pendingLevel);
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled)
					Send(mb, message);
		}

		static void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (GameObject root in roots.ToArray())
				if (!persistent.Contains(root))
					DestroyNow(root);
			Sweep();
			touching.Clear();
			loadedLevel = name;
			WriteLine("== " + name);
			suspendWake++;
			try
			{
				sceneBuilder(name);
			}
			finally
			{
				suspendWake--;
			}
			foreach (GameObject root in roots.ToArray())
				Activate(root, true);
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out MethodInfo found))
				return found;
			// The runtime type first, any access level, then its bases: a derived private method hides the base one.
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
			methods[(type, name, argc)] = found;
			return found;
		}

		internal static bool Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null)
				return false;
			Protect(() => m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null));
			return true;
		}

		internal static void Protect(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(Component target, string method, float time, float repeatRate, Action action = null)
		{
			invokes.Add(new Invocation
			{
				target = target, method = method, action = action, order = invokeOrder++,
				due = Now + Math.Max(time, 0f), rate = repeatRate > 0 ? repeatRate : -1
			});
		}

		static void RunInvokes()
		{
			List<Invocation> due = invokes.Where(i => i.due <= Now + 1e-9).OrderBy(i => i.due).ThenBy(i => i.order).ToList();
			foreach (Invocation i in due)
			{
				if (!invokes.Contains(i))
					continue;
				if (i.target.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.rate > 0)
					i.due += i.rate;
				else
					invokes.Remove(i);
				if (i.action != null)
					Protect(i.action);
				else if (!Send((MonoBehaviour)i.target, i.method))
					WriteLine("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			CoroutineState c = new CoroutineState { owner = owner, root = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return new Coroutine { state = c };
		}

		static void Step(CoroutineState c)
		{
			c.waitFor = null;
			c.resumeAt = -1;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					c.done = c.stack.Count == 0;
					continue;
				}
				c.resumeFrame = frameCount + 1;
				switch (top.Current)
				{
					case IEnumerator nested:
						c.stack.Push(nested);
						continue;
					case WaitForSeconds wait:
						c.resumeAt = Now + wait.seconds;
						return;
					case Coroutine other:
						c.waitFor = other.state;
						return;
					default:
						return;
				}
			}
		}

		static void RunCoroutines()
		{
			foreach (CoroutineState c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed)
					c.done = true;
				else if (frameCount >= c.resumeFrame && (c.waitFor == null || c.waitFor.done) && (c.resumeAt < 0 || Now >= c.resumeAt - 1e-9))
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- activation ----

		internal static void Track(Component c)
		{
			if (c is MonoBehaviour mb)
				behaviours.Add(mb);
			else if (c is BoxCollider box)
				colliders.Add(box);
		}

		/// <summary>Awake and OnEnable for a component added to an active object.</summary>
		internal static void Wake(Component c)
		{
			if (suspendWake == 0 && c is MonoBehaviour mb && c.owner.activeInHierarchy && !c.owner.IsAsset)
				WakeBehaviour(mb, true);
		}

		static void WakeBehaviour(MonoBehaviour mb, bool onlyNew)
		{
			if (mb.destroyed || (onlyNew && mb.awoken))
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabledSelf && mb.owner.activeInHierarchy)
				Send(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (suspendWake > 0 || go.destroyed || go.IsAsset || wasActive == go.activeInHierarchy)
				return;
			if (wasActive)
				Deactivate(go);
			else
				Activate(go, false);
		}

		/// <summary>Awake (the first time) and OnEnable down the active part of the tree.</summary>
		static void Activate(GameObject go, bool onlyNew)
		{
			if (!go.activeInHierarchy || go.destroyed)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && go.activeInHierarchy)
					WakeBehaviour(mb, onlyNew);
			foreach (Transform child in go.transform.children.ToArray())
				Activate(child.gameObject, onlyNew);
		}

		/// <summary>OnDisable down the tree that was active; its coroutines end.</summary>
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabledSelf)
						Send(mb, "OnDisable");
					foreach (CoroutineState co in coroutines)
						if (ReferenceEquals(co.owner, mb))
							co.done = true;
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		// ---- Destroy ----

		static void DestroyQueued()
		{
			// Neither this nor DestroyNow sends OnDestroy, which Unity calls on each destroyed
			// behaviour that has awoken; only OnDisable is sent here.
			Object[] queued = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object obj in queued)
			{
				if (obj is GameObject go)
					DestroyNow(go);
				else if (obj is Component c && !c.destroyed)
				{
					if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled)
						Send(mb, "OnDisable");
					c.destroyed = true;
					c.owner.components.RemoveAll(x => ReferenceEquals(x, c));
				}
			}
			Sweep();
		}

		static void Sweep()
		{
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(b => b.destroyed);
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed)
				return;
			if (go.activeInHierarchy && !go.IsAsset)
				Deactivate(go);
			foreach (GameObject d in Tree(go).ToArray())
			{
				d.destroyed = true;
				foreach (Component c in d.components)
					c.destroyed = true;
			}
			if (go.transform.parent != null)
				go.transform.parent.children.RemoveAll(t => ReferenceEquals(t, go.transform));
			roots.RemoveAll(r => ReferenceEquals(r, go));
			persistent.Remove(go);
		}

		// ---- Instantiate ----

		/// <summary>A deep copy: every component field by field, references into the copied tree pointed at the copies.</summary>
		internal static GameObject Instantiate(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			suspendWake++;
			GameObject copy;
			try
			{
				copy = CloneTree(original, null, map, pairs);
				copy.name = original.name + "(Clone)";
				foreach ((Component from, Component to) in pairs)
					CopyFields(from, to, map);
			}
			finally
			{
				suspendWake--;
			}
			Activate(copy, true);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(source.name) { activeSelfValue = source.activeSelfValue, tag = source.tag };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(nc);
					map[c] = nc;
					pairs.Add((c, nc));
				}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour b)
				((Behaviour)to).enabledSelf = b.enabledSelf;
			// Every instance field is copied, private and non-serialized ones included, and Remap
			// deep-copies lists and dictionaries; Unity's Instantiate copies only what it
			// serializes and leaves other fields at their initial values.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			if (map.TryGetValue(value, out object mapped))
				return mapped;
			Type t = value.GetType();
			if (value is Object || t.IsValueType || value is string || value is Delegate || value is Type)
				return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			if (value is IDictionary dict)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (DictionaryEntry e in dict)
					copy.Add(Remap(e.Key, map), Remap(e.Value, map));
				return copy;
			}
			if (t.Namespace != null && t.Namespace.StartsWith("System"))
				return value;
			// A plain serializable object of the game's: copied by value, as Unity serializes it.
			object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			map[value] = clone;
			CopyFields(value, clone, map);
			return clone;
		}

		// ---- triggers ----

		static Rigidbody Body(Component c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
				if (body != null)
					return body;
			}
			return null;
		}

		/// <summary>OnTriggerEnter to both objects when two colliders start to overlap, one side having a Rigidbody.</summary>
		static void Triggers()
		{
			// Only BoxColliders take part, every one acts as a trigger, and only OnTriggerEnter is
			// ever sent; Unity needs isTrigger on one of the two colliders and also sends
			// OnTriggerStay and OnTriggerExit.
			List<(BoxCollider box, Rigidbody body, Vector3 center, Vector3 half)> live = new List<(BoxCollider, Rigidbody, Vector3, Vector3)>();
			foreach (BoxCollider box in colliders)
				if (!box.destroyed && box.enabledSelf && box.owner.activeInHierarchy && !box.owner.IsAsset)
				{
					Vector3 s = box.transform.lossyScale;
					Vector3 half = Vector3.Scale(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)), box.size) * 0.5f;
					live.Add((box, Body(box), box.transform.TransformPoint(box.center), half));
				}
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			List<(BoxCollider, BoxCollider)> entered = new List<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					var a = live[i];
					var b = live[j];
					if ((a.body == null && b.body == null) || (a.body != null && ReferenceEquals(a.body, b.body)))
						continue;
					// Overlap is tested on x and y only, with boxes taken as unrotated; Unity
					// tests the full rotated boxes in 3D.
					if (Math.Abs(a.center.x - b.center.x) < a.half.x + b.half.x && Math.Abs(a.center.y - b.center.y) < a.half.y + b.half.y)
					{
						now.Add((a.box, b.box));
						if (!touching.Contains((a.box, b.box)))
							entered.Add((a.box, b.box));
					}
				}
			touching = now;
			foreach ((BoxCollider a, BoxCollider b) in entered)
			{
				SendTrigger(a, b);
				SendTrigger(b, a);
			}
		}

		static void SendTrigger(Collider self, Collider other)
		{
			foreach (Component c in self.owner.components.ToArray())
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.awoken)
					Send(mb, "OnTriggerEnter", other);
		}
	}
}
