// Stand-in for NGUI 2.x widgets and layout parts: UIWidget, UILabel, UISprite (sliced, filled),
// UIAtlas, UIPanel, UIAnchor, UIImageButton, UITable. They keep what the code sets; nothing is drawn.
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

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	// The alpha is the colour's a.
	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public Transform cachedTransform { get { return transform; } }

	// Nothing is drawn, so there is nothing to snap.
	public virtual void MakePixelPerfect () { }
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value; } }
}

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	// The atlas' entry for spriteName, or a blank one when there is no atlas.
	public UIAtlas.Sprite sprite
	{
		get
		{
			if (mAtlas != null) return mAtlas.GetSprite(mSpriteName);
			UIAtlas.Sprite sp = new UIAtlas.Sprite();
			sp.name = mSpriteName;
			return sp;
		}
	}
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "Unity Bug";
		// Blank sprites are one unit square.
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();

	// Finds the sprite by name, adding a blank one when the atlas has none of that name.
	public Sprite GetSprite (string name)
	{
		for (int i = 0; i < spriteList.Count; ++i)
		{
			if (spriteList[i].name == name) return spriteList[i];
		}
		Sprite sp = new Sprite();
		sp.name = name;
		spriteList.Add(sp);
		return sp;
	}
}

public class UIPanel : MonoBehaviour
{
	Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

// Anchoring to screen edges is layout only; the component just has to exist and be switched.
public class UIAnchor : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	string mNormalSprite = "";
	string mHoverSprite = "";
	string mPressedSprite = "";

	// Setting the normal sprite shows it at once.
	public string normalSprite { get { return mNormalSprite; } set { mNormalSprite = value; SetSprite(mNormalSprite); } }
	public string hoverSprite { get { return mHoverSprite; } set { mHoverSprite = value; } }
	public string pressedSprite { get { return mPressedSprite; } set { mPressedSprite = value; } }

	void OnEnable () { SetSprite(mNormalSprite); }

	void OnHover (bool isOver) { if (enabled) SetSprite(isOver ? mHoverSprite : mNormalSprite); }

	void OnPress (bool pressed) { if (enabled) SetSprite(pressed ? mPressedSprite : mNormalSprite); }

	void SetSprite (string sp)
	{
		if (target == null)
		{
			UISprite[] sprites = GetComponentsInChildren<UISprite>();
			if (sprites != null && sprites.Length > 0) target = sprites[0];
		}
		if (target != null && !string.IsNullOrEmpty(sp)) target.spriteName = sp;
	}
}

public class UITable : MonoBehaviour
{
	public enum Alignment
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

	public int columns = 0;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public Alignment cellAlignment = Alignment.TopLeft;
	public UITable backgroundUITable;

	// Lays the active children out in a grid, left to right and downwards, "columns" to a row
	// (0: one row). A child's size is its localScale, as for NGUI 2.x widgets; each column is as
	// wide and each row as tall as its largest child. The pivot places the grid around this object.
	public void Reposition ()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.active) list.Add(t);
		}
		int cols = columns > 0 ? columns : Mathf.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;
		float[] widths = new float[cols];
		float[] heights = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < list.Count; ++i)
		{
			Vector3 s = list[i].localScale;
			widths[i % cols] = Mathf.Max(widths[i % cols], Mathf.Abs(s.x));
			heights[i / cols] = Mathf.Max(heights[i / cols], Mathf.Abs(s.y));
		}
		float totalW = 0f, totalH = 0f;
		foreach (float w in widths) totalW += w;
		foreach (float h in heights) totalH += h;

		// Offset of the grid's top-left corner from this object, by pivot.
		float ox = 0f, oy = 0f;
		int px = (int)pivot % 3, py = (int)pivot / 3;
		if (px == 1) ox = -totalW * 0.5f; else if (px == 2) ox = -totalW;
		if (py == 1) oy = totalH * 0.5f; else if (py == 2) oy = totalH;

		int ax = (int)cellAlignment % 3, ay = (int)cellAlignment / 3;
		float y = oy;
		for (int r = 0; r < rows; ++r)
		{
			float x = ox;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= list.Count) break;
				Vector3 s = list[i].localScale;
				float cx = x + (widths[c] - Mathf.Abs(s.x)) * 0.5f * ax;
				float cy = y - (heights[r] - Mathf.Abs(s.y)) * 0.5f * ay;
				list[i].localPosition = new Vector3(cx, cy, list[i].localPosition.z);
				x += widths[c];
			}
			y -= heights[r];
		}
		if (backgroundUITable != null && backgroundUITable != this) backgroundUITable.Reposition();
	}
}
