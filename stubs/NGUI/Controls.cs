// Replacement for the NGUI toolkit (written for this project from its callers): buttons, toggles, grids, scroll
// views, the UI camera, NGUITools, RealTime and EventDelegate.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>A tap runs onClick; a disabled button ignores taps.</summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool isEnabledValue = true;

	public bool isEnabled
	{
		get { return isEnabledValue; }
		set
		{
			isEnabledValue = value;
			Collider box = GetComponent<Collider>();
			if (box != null)
				box.enabled = value;
		}
	}
}

/// <summary>Notifies onChange when its value changes, and once when it starts.</summary>
public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool state;
	bool started;

	public bool value
	{
		get { return state; }
		set
		{
			if (state == value)
				return;
			state = value;
			if (started)
				EventDelegate.Execute(onChange);
		}
	}

	void Start()
	{
		started = true;
		EventDelegate.Execute(onChange);
	}

	/// <summary>A tap flips it.</summary>
	void OnClick()
	{
		value = !value;
	}
}

/// <summary>Lays its active children out in a row (or a column) of cells when repositionNow is set.</summary>
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	public bool vertical;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Update()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		int i = 0;
		foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf && !c.gameObject.destroyed))
		{
			child.localPosition = vertical ? new Vector3(0, -cellHeight * i, 0) : new Vector3(cellWidth * i, 0, 0);
			i++;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls back to the start; nothing is drawn, so there is nothing to move.</summary>
	public void ResetPosition()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>Centres one of its children (moves itself so that child sits at its parent's origin) and tells onCenter which.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public void CenterOn(Transform target)
	{
		transform.localPosition = new Vector3(-target.localPosition.x, -target.localPosition.y, transform.localPosition.z);
		if (onCenter != null)
			onCenter(target.gameObject);
	}
}

/// <summary>The camera of the UI that takes the taps.</summary>
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera
	{
		get
		{
			foreach (GameObject go in Engine.AllObjects())
			{
				UICamera ui = go.GetComponent<UICamera>();
				if (ui != null && ui.isActiveAndEnabled)
					return go.GetComponent<Camera>();
			}
			return null;
		}
	}
}

public static class RealTime
{
	public static float deltaTime
	{
		get { return Engine.FrameStep; }
	}
}

public static class NGUITools
{
	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	/// <summary>A copy of the prefab placed under the parent at the local origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}
}

/// <summary>A callback, or a method named on a target behaviour (what a scene wires to a button).</summary>
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;
	internal readonly MonoBehaviour target;
	internal readonly string methodName;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	internal EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	internal void Execute(params object[] args)
	{
		if (callback != null)
			callback();
		else if (target)
			Engine.Send(target, methodName, args);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	internal static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			d.Execute();
	}
}
