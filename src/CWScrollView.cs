/*
 * Handles press and release on an NGUI scroll view. Presses from the controller scheme are
 * ignored. A press stops momentum and the spring and snaps the clip offset and position to whole
 * pixels. A release keeps the content inside the panel bounds and raises the drag-finished
 * callback, but only when no center-on-child component is attached; with one attached, snapping
 * after release is left to it.
 */
using UnityEngine;

public class CWScrollView : UIScrollView
{
    public override void Press(bool pressed)
    {
        // Returning before onPress means listeners such as a paging handler never see controller
        // presses.
        if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            return;

        if (onPress != null) onPress(pressed);

        // With smoothDragStart a press only clears the drag state; the started flag is not set
        // here.
        if (smoothDragStart && pressed)
        {
            mDragStarted = false;
            mDragStartOffset = Vector2.zero;
        }

        if (!enabled || !NGUITools.GetActive(gameObject)) return;

        // A release from the touch that owns the drag clears that ownership by setting the ID to
        // -10.
        if (!pressed && mDragID == UICamera.currentTouchID)
            mDragID = -10;

        mCalculatedBounds = false;
        mShouldMove = shouldMove;
        // When the content cannot move, the method stops here and mPressed keeps its earlier
        // value.
        if (!mShouldMove) return;

        mPressed = pressed;

        if (pressed)
        {
            // Remove all physics-based motion
            mMomentum = Vector3.zero;
            mScroll = 0f;

            // Disable the spring movement
            DisableSpring();

            // Remember the hit position
            mLastPos = UICamera.lastWorldPosition;

            // Create the plane to drag along
            mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);

            // Ensure that we're working with whole numbers, keeping everything pixel-perfect
            var co = mPanel.clipOffset;
            // Example: a clip offset of (12.6, -3.4) becomes (13, -3), and the position is rounded
            // the same way.
            co.x = Mathf.Round(co.x);
            co.y = Mathf.Round(co.y);
            mPanel.clipOffset = co;

            var v = mTrans.localPosition;
            v.x = Mathf.Round(v.x);
            v.y = Mathf.Round(v.y);
            mTrans.localPosition = v;

            if (!smoothDragStart)
            {
                mDragStarted = true;
                mDragStartOffset = Vector2.zero;
                if (onDragStarted != null) onDragStarted();
            }
        }
        else if(!centerOnChild)
        {
            // This branch runs only when centerOnChild is null. Clipped panels are pulled back
            // inside their bounds, and the first argument makes that instant when dragEffect is
            // None.
            if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
                RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);

            if (mDragStarted && onDragFinished != null) onDragFinished();

            if (!mShouldMove && onStoppedMoving != null) onStoppedMoving();
        }
    }
}
