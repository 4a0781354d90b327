// Stands in for NGUI's UIScrollView and UIDragScrollView (global namespace). A scroll view moves its panel's
// object and shifts the panel's clipOffset the other way, so its content slides under a fixed view (the
// panel's clip rectangle). Content bounds are the widgets under it. With no touch input here it moves only
// when called (MoveRelative, OnPan, ResetPosition, RestrictWithinBounds, Press) or by a SpringPanel.
// Press is virtual and onPress exists because the game's own NGUI copy has them (CWScrollView, SharpScroll).
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum DragEffect
	{
		None,
	}

	public delegate void OnDragNotification();

	[SerializeField] private bool mHorizontal = true;
	[SerializeField] private bool mVertical = false;

	public DragEffect dragEffect = DragEffect.None;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public bool smoothDragStart = true;
	public UIProgressBar verticalScrollBar;
	/// <summary>Set by the UICenterOnChild below this view when it is enabled.</summary>
	public UICenterOnChild centerOnChild;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;
	public Action<bool> onPress;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Plane mPlane;
	protected Vector3 mLastPos;
	protected bool mPressed = false;
	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll = 0f;
	protected bool mCalculatedBounds = false;
	protected bool mShouldMove = false;
	protected int mDragID = -10;
	protected Vector2 mDragStartOffset = Vector2.zero;
	protected bool mDragStarted = false;

	private void Awake()
	{
		Cache();
	}

	private void Cache()
	{
		if (mTrans == null) mTrans = transform;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
	}

	public bool canMoveHorizontally
	{
		get { return mHorizontal; }
	}

	public bool canMoveVertically
	{
		get { return mVertical; }
	}

	/// <summary>Whether dragging would move anything: always, unless disableDragIfFits and the content fits the view.</summary>
	protected virtual bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			Cache();
			if (mPanel == null) return false;
			Bounds b = ContentBounds();
			Vector4 clip = mPanel.baseClipRegion;
			return (mHorizontal && b.size.x > clip.z + 0.5f) || (mVertical && b.size.y > clip.w + 0.5f);
		}
	}

	/// <summary>Union of the rectangles of the active widgets under this view, in the view's own space.</summary>
	private Bounds ContentBounds()
	{
		Cache();
		mCalculatedBounds = true;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (w.transform == mTrans) continue;
			Bounds wb = w.CalculateBounds(mTrans);
			Vector3 wmin = wb.min;
			Vector3 wmax = wb.max;
			if (!any)
			{
				min = wmin;
				max = wmax;
				any = true;
				continue;
			}
			min = new Vector3(Math.Min(min.x, wmin.x), Math.Min(min.y, wmin.y), Math.Min(min.z, wmin.z));
			max = new Vector3(Math.Max(max.x, wmax.x), Math.Max(max.y, wmax.y), Math.Max(max.z, wmax.z));
		}
		return NGUIMath.FromMinMax(min, max);
	}

	/// <summary>The view rectangle in this view's space (clip region moved by clipOffset): min and max corners.</summary>
	private void ViewRect(out Vector2 min, out Vector2 max)
	{
		Vector4 clip = mPanel.baseClipRegion;
		Vector2 co = mPanel.clipOffset;
		min = new Vector2(clip.x + co.x - clip.z * 0.5f, clip.y + co.y - clip.w * 0.5f);
		max = new Vector2(clip.x + co.x + clip.z * 0.5f, clip.y + co.y + clip.w * 0.5f);
	}

	/// <summary>Moves the content by relative (the view stays), and updates the scroll bar.</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		Cache();
		mTrans.localPosition += relative;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			mPanel.clipOffset = co;
		}
		UpdateScrollbars(false);
	}

	/// <summary>
	/// Brings the content back inside the view on the given axes: content that fits is aligned to the view's
	/// left/top edge, larger content is pulled in so no gap shows. Instantly, or by a SpringPanel. Returns
	/// whether it had to move.
	/// </summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Cache();
		if (mPanel == null) return false;
		Bounds b = ContentBounds();
		Vector2 vmin, vmax;
		ViewRect(out vmin, out vmax);
		Vector3 bmin = b.min;
		Vector3 bmax = b.max;

		Vector3 move = Vector3.zero;
		if (horizontal)
		{
			if (bmax.x - bmin.x <= vmax.x - vmin.x || bmin.x > vmin.x) move.x = vmin.x - bmin.x;
			else if (bmax.x < vmax.x) move.x = vmax.x - bmax.x;
		}
		if (vertical)
		{
			if (bmax.y - bmin.y <= vmax.y - vmin.y || bmax.y < vmax.y) move.y = vmax.y - bmax.y;
			else if (bmin.y > vmin.y) move.y = vmin.y - bmin.y;
		}
		if (move.sqrMagnitude <= 0.01f) return false;

		if (instant)
		{
			MoveRelative(move);
			mMomentum = Vector3.zero;
			mScroll = 0f;
		}
		else
		{
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp == null) sp = gameObject.AddComponent<SpringPanel>();
			sp.target = mTrans.localPosition + move;
			sp.enabled = true;
		}
		return true;
	}

	/// <summary>Puts the content's top-left at the view's top-left (on the axes it scrolls on).</summary>
	public void ResetPosition()
	{
		Cache();
		if (mPanel == null) return;
		DisableSpring();
		Bounds b = ContentBounds();
		Vector2 vmin, vmax;
		ViewRect(out vmin, out vmax);
		Vector3 move = Vector3.zero;
		if (mHorizontal) move.x = vmin.x - b.min.x;
		if (mVertical) move.y = vmax.y - b.max.y;
		if (move.sqrMagnitude > 0f) MoveRelative(move);
		else UpdateScrollbars(false);
	}

	/// <summary>Sets the vertical scroll bar to how far down the content the view is (0 top, 1 bottom).</summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		Cache();
		if (verticalScrollBar == null || mPanel == null) return;
		Bounds b = ContentBounds();
		Vector2 vmin, vmax;
		ViewRect(out vmin, out vmax);
		float hidden = b.size.y - (vmax.y - vmin.y);
		verticalScrollBar.value = hidden > 0f ? (b.max.y - vmax.y) / hidden : 0f;
	}

	/// <summary>Stops a SpringPanel moving this view.</summary>
	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>A pan (controller stick or a nudge from code) moves the content by delta on the axes it scrolls on.</summary>
	public void OnPan(Vector2 delta)
	{
		Vector3 move = new Vector3(mHorizontal ? delta.x : 0f, mVertical ? delta.y : 0f, 0f);
		if (move.sqrMagnitude > 0f) MoveRelative(move);
	}

	/// <summary>
	/// Press (true) or release (false) of the view. A press stops any spring and starts a drag; a release
	/// ends it, pulls the content back inside the view, and reports the drag finished and the view stopped.
	/// </summary>
	public virtual void Press(bool pressed)
	{
		if (onPress != null) onPress(pressed);
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		Cache();

		mCalculatedBounds = false;
		mShouldMove = shouldMove;
		if (!mShouldMove) return;
		mPressed = pressed;

		if (pressed)
		{
			mMomentum = Vector3.zero;
			mScroll = 0f;
			DisableSpring();
			mLastPos = UICamera.lastWorldPosition;
			mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);
			mDragStarted = true;
			mDragStartOffset = Vector2.zero;
			if (onDragStarted != null) onDragStarted();
		}
		else
		{
			if (centerOnChild != null) centerOnChild.Recenter();
			else if (restrictWithinPanel && mPanel != null) RestrictWithinBounds(false, mHorizontal, mVertical);
			if (mDragStarted && onDragFinished != null) onDragFinished();
			mDragStarted = false;
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>The scroll view this object's presses are passed to (found above it when not set).</summary>
	public UIScrollView scrollView;

	private void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(transform);
	}

	/// <summary>Message: passes a press to the scroll view.</summary>
	private void OnPress(bool pressed)
	{
		if (enabled && scrollView != null && NGUITools.GetActive(gameObject)) scrollView.Press(pressed);
	}
}
