// Stands in for NGUI's UIPanel and UIDrawCall (global namespace): a panel holds alpha, depth, sorting order
// and a view rectangle (baseClipRegion: centre x, y and width, height) shifted by clipOffset. Nothing is
// drawn or clipped.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
	}
}

public class UIPanel : UIRect
{
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private int mDepth = 0;
	[SerializeField] private int mSortingOrder = 0;
	[SerializeField] private UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] private Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>The view rectangle: x, y = centre, z, w = width, height, in the panel's space.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>How far the view has moved from baseClipRegion (scroll views shift it against the panel's movement).</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public float width
	{
		get { return mClipRange.z; }
	}

	/// <summary>Sets the view rectangle to the given centre and size.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x, y, Mathf.Max(width, 0f), Mathf.Max(height, 0f));
	}

	public override Vector3[] localCorners
	{
		get
		{
			float cx = mClipRange.x + mClipOffset.x;
			float cy = mClipRange.y + mClipOffset.y;
			float hw = mClipRange.z * 0.5f;
			float hh = mClipRange.w * 0.5f;
			return new Vector3[] { new Vector3(cx - hw, cy - hh, 0f), new Vector3(cx - hw, cy + hh, 0f), new Vector3(cx + hw, cy + hh, 0f), new Vector3(cx + hw, cy - hh, 0f) };
		}
	}
}
