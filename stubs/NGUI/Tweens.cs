// Replacement for the NGUI toolkit (written for this project from its callers): tweens. Each moves its value from
// where it is to `to` over `duration` on the engine's clock, then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;
	bool forward = true;

	void Update()
	{
		float step = duration > 0f ? RealTime.deltaTime / duration : 1f;
		factor += forward ? step : -step;
		if (style == Style.Loop && factor > 1f)
			factor -= Mathf.Floor(factor);
		else if (style == Style.PingPong && (factor > 1f || factor < 0f))
		{
			factor = factor > 1f ? 2f - factor : -factor;
			forward = !forward;
		}
		if (style == Style.Once && (factor >= 1f || factor <= 0f))
		{
			factor = Mathf.Clamp01(factor);
			Sample(factor);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		// Sample gets the factor unchanged, so every tween here moves linearly and starts at once;
		// NGUI's tweener first maps the factor through its easing method and animation curve and
		// can wait out a start delay, which this stub does not.
		Sample(factor);
	}

	protected abstract void Sample(float t);

	public void Play()
	{
		forward = true;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = forward ? 0f : 1f;
		Sample(factor);
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.duration = duration;
		comp.factor = 0f;
		comp.forward = true;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A zero duration lands at once.</summary>
	protected void Finish()
	{
		if (duration > 0f)
			return;
		Sample(1f);
		enabled = false;
	}
}

/// <summary>Fades the UIRect on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float value
	{
		get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
		set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
	}

	protected override void Sample(float t)
	{
		value = Mathf.Lerp(from, to, t);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.Finish();
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void Sample(float t)
	{
		value = Vector3.Lerp(from, to, t);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		comp.Finish();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float t)
	{
		transform.localScale = Vector3.Lerp(from, to, t);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.Finish();
		return comp;
	}
}

/// <summary>Turns through the Euler angles from `from` to `to`.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float t)
	{
		transform.localEulerAngles = Vector3.Lerp(from, to, t);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localEulerAngles;
		comp.to = rot.eulerAngles;
		comp.Finish();
		return comp;
	}
}
