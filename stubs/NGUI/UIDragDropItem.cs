// Stands in for NGUI's UIDragDropItem (global namespace): an item that can be picked up ("OnDragStart"),
// moved by "OnDrag" deltas and dropped on a surface. Dropped on a surface it becomes that surface's child
// (the surface's UIGrid/UITable re-laid out); dropped on nothing it returns to where it came from.
// OnDragStart is public and StartDragging returns void because the game's own NGUI copy has them so
// (PlantItem overrides both).
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public bool interactable = true;
	/// <summary>How long a press must be held before it may start a drag (game code reads it).</summary>
	public float pressAndHoldDelay = 1f;

	private Transform mTrans;
	private Transform mParent;
	protected UIDragScrollView mDragScrollView;
	protected UICamera.MouseOrTouch mTouch;
	protected bool mPressed = false;
	protected float mDragStartTime = 0f;
	private bool mDragging = false;

	protected virtual void Start()
	{
		mTrans = transform;
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	/// <summary>Message: press (true) or release (false) of the item.</summary>
	protected virtual void OnPress(bool isPressed)
	{
		if (!interactable) return;
		if (isPressed)
		{
			mTouch = UICamera.currentTouch;
			mDragStartTime = RealTime.time + pressAndHoldDelay;
			mPressed = true;
		}
		else
		{
			mPressed = false;
			mTouch = null;
		}
	}

	/// <summary>Message: a drag began on the item; picks it up.</summary>
	public virtual void OnDragStart()
	{
		if (!enabled || !interactable || mDragging) return;
		StartDragging();
	}

	/// <summary>Picks the item up: remembers its parent and stops its scroll view from taking the drag.</summary>
	public virtual void StartDragging()
	{
		if (mTrans == null) mTrans = transform;
		mDragging = true;
		mParent = mTrans.parent;
		if (mDragScrollView != null) mDragScrollView.enabled = false;
	}

	/// <summary>Message: the dragged item moves by delta.</summary>
	protected virtual void OnDrag(Vector2 delta)
	{
		if (!mDragging || !interactable) return;
		mTrans.localPosition += (Vector3)delta;
	}

	/// <summary>Message: the drag ended; with no input here there is no surface under it.</summary>
	protected virtual void OnDragEnd()
	{
		if (mDragging) OnDragDropRelease(null);
	}

	/// <summary>Drops the item: onto surface (becoming its child), or back to its old parent when surface is null.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mTrans == null) mTrans = transform;
		mDragging = false;
		Transform oldParent = mTrans.parent;
		Transform newParent = surface != null ? surface.transform : (mParent != null ? mParent : oldParent);
		if (newParent != null && newParent != oldParent) mTrans.SetParent(newParent, false);
		if (mDragScrollView != null) mDragScrollView.enabled = true;

		Reposition(newParent);
		if (oldParent != newParent) Reposition(oldParent);
	}

	private static void Reposition(Transform parent)
	{
		if (parent == null) return;
		UIGrid grid = parent.GetComponent<UIGrid>();
		if (grid != null) grid.Reposition();
		UITable table = parent.GetComponent<UITable>();
		if (table != null) table.Reposition();
	}

	protected virtual void OnDisable()
	{
		if (mDragging) OnDragDropRelease(null);
	}
}
