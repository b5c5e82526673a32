// Replacement for the NGUI toolkit (written for this project from its callers): the widgets. They hold their state;
// there is nothing to draw (the art is blank).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>Sizes the widget to its art; the art is blank, so nothing changes.</summary>
	public void MakePixelPerfect()
	{
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both
	}

	public Flip flip = Flip.Nothing;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIPanel : UIRect
{
	float panelAlpha = 1f;

	public override float alpha
	{
		get { return panelAlpha; }
		set { panelAlpha = value; }
	}
}

public class UIFont : MonoBehaviour
{
}

public class UIProgressBar : UIWidget
{
	float progress = 1f;

	/// <summary>0..1.</summary>
	public float value
	{
		get { return progress; }
		set { progress = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// Steps through its frames at framesPerSecond. A scene gives the frame count (the art is blank); isPlaying turns
/// false after the last frame unless it loops. Index is the current frame, Sprite the sprite it drives.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	public int frames = 6;
	public int framesPerSecond = 30;
	public bool loop = true;
	bool active = true;
	int index;
	float delta;

	public bool isPlaying
	{
		get { return active; }
	}

	public int Index
	{
		get { return index; }
	}

	public UISprite Sprite
	{
		get { return GetComponent<UISprite>(); }
	}

	void Update()
	{
		if (!active || frames < 2 || framesPerSecond <= 0)
			return;
		delta += RealTime.deltaTime;
		float rate = 1f / framesPerSecond;
		while (rate < delta && active)
		{
			delta -= rate;
			if (++index >= frames)
			{
				index = 0;
				active = loop;
			}
		}
	}

	public void Play()
	{
		active = true;
	}

	public void ResetToBeginning()
	{
		active = true;
		index = 0;
		delta = 0;
	}
}
