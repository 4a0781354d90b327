// Stands in for NGUI's UIWidget (global namespace): a rectangle of width x height around its pivot with a
// colour, alpha, depth, material and texture. It holds this state; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		Left,
		Center,
		Right,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Material mMaterial;
	[SerializeField] protected Texture mTexture;

	/// <summary>Which side drives the other when a size is set; the ratio is the one the widget had while Free.</summary>
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	[SerializeField] private float mAspectRatio = 0f;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			if (keepAspectRatio == AspectRatioSource.Free) ApplySize(value, mHeight);
			else ApplySize(value, Mathf.RoundToInt(value / AspectRatio()));
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			if (keepAspectRatio == AspectRatioSource.Free) ApplySize(mWidth, value);
			else ApplySize(Mathf.RoundToInt(value * AspectRatio()), value);
		}
	}

	/// <summary>Sets both sides; with a kept aspect ratio the driving side wins and the other follows.</summary>
	public void SetDimensions(int w, int h)
	{
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / AspectRatio());
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * AspectRatio());
		ApplySize(w, h);
	}

	private float AspectRatio()
	{
		if (mAspectRatio > 0f) return mAspectRatio;
		return mHeight > 0 ? (float)mWidth / mHeight : 1f;
	}

	private void ApplySize(int w, int h)
	{
		mWidth = Mathf.Max(w, 0);
		mHeight = Mathf.Max(h, 0);
		if (keepAspectRatio == AspectRatioSource.Free && mHeight > 0 && mWidth > 0)
			mAspectRatio = (float)mWidth / mHeight;
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public virtual Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public virtual Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	/// <summary>Shown: enabled, active in the hierarchy, and not faded out by its own or its panel's alpha.</summary>
	public bool isVisible
	{
		get
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			float a = mColor.a;
			UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
			if (panel != null) a *= panel.alpha;
			return a > 0.001f;
		}
	}

	public override Vector3[] localCorners
	{
		get
		{
			float px = mPivot == Pivot.Left ? 0f : (mPivot == Pivot.Right ? 1f : 0.5f);
			float x0 = -px * mWidth;
			float y0 = -0.5f * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>The widget's rectangle in its own space.</summary>
	public Bounds CalculateBounds()
	{
		return NGUIMath.BoundsOf(localCorners);
	}

	/// <summary>The widget's rectangle in the space of relativeParent.</summary>
	public Bounds CalculateBounds(Transform relativeParent)
	{
		if (relativeParent == null) return CalculateBounds();
		Vector3[] corners = worldCorners;
		for (int i = 0; i < corners.Length; i++) corners[i] = relativeParent.InverseTransformPoint(corners[i]);
		return NGUIMath.BoundsOf(corners);
	}

	/// <summary>Snaps the position to whole units; widgets with a native size also take that size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}
}
