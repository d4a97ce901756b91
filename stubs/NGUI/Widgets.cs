// Stand-ins for the NGUI toolkit's widgets (NGUI can't be had here): they hold what the scripts
// set and read, and draw nothing. UIAtlas is a blank placeholder that knows no sprites.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public int width = 100;
	public int height = 100;
	public int depth;
	public float alpha = 1f;
	public Pivot pivot = Pivot.Center;

	public Vector2 localSize {
		get { return new Vector2 (width, height); }
	}
}

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData> ();
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>
	/// Takes the sprite's size where the atlas knows it, else leaves the size as it is.
	/// </summary>
	public void MakePixelPerfect ()
	{
		if (atlas == null)
			return;
		UISpriteData data = atlas.spriteList.Find (s => s.name == spriteName);
		if (data != null) {
			width = data.width;
			height = data.height;
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public State state;
}

public class UIButton : UIButtonColor
{
}

/// <summary>
/// A click flips value and runs onChange.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public bool value;
	public List<EventDelegate> onChange = new List<EventDelegate> ();

	void OnClick ()
	{
		value = !value;
		EventDelegate.Execute (onChange);
	}
}

/// <summary>
/// Steps spriteName through the atlas's sprites that start with namePrefix.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
	public int framesPerSecond = 30;
	public bool loop = true;
	bool mActive;
	float mDelta;
	int mIndex;

	public void Play ()
	{
		mActive = true;
		mDelta = 0;
		mIndex = 0;
	}

	void Update ()
	{
		UISprite sprite = GetComponent<UISprite> ();
		if (!mActive || framesPerSecond <= 0 || sprite == null || sprite.atlas == null)
			return;
		List<UISpriteData> frames = sprite.atlas.spriteList.FindAll (s => s.name.StartsWith (namePrefix));
		if (frames.Count == 0)
			return;
		mDelta += Time.deltaTime * framesPerSecond;
		for (; mDelta >= 1; mDelta--) {
			if (++mIndex >= frames.Count) {
				mIndex = loop ? 0 : frames.Count - 1;
				mActive = loop;
			}
		}
		sprite.spriteName = frames [mIndex].name;
	}
}
