/*
 * A SpringPanel whose pull grows each step and which can jump in a single call. Update advances
 * the panel toward target. Each step also shifts the clip offset by the opposite amount and raises
 * onFinished on arrival. MoveSpringPanelImmediately runs one step with a very high strength.
 */
using UnityEngine;

public class UIFastSpringPanel : SpringPanel
{
    private bool _isFastMoveModeOn;
    private readonly float _fastScrollSpeed = 9999f;
    
    private float _normalScrollSpeed;

    private UIPanel _mPanel;
    private UIScrollView _mDrag;
    private Transform _mTrans;

    private void Update()
    {
        if (!_isFastMoveModeOn)
        {
            AdvanceTowardsPosition();
        }
    }

    /// <summary>
    /// Swaps in strength 9999 for a single step and then restores the saved strength whether or not
    /// the target was reached. The call goes to SpringPanel's own step, not to the override below.
    /// </summary>
    public void MoveSpringPanelImmediately()
    {
        _isFastMoveModeOn = true;
        _normalScrollSpeed = strength;
        strength = _fastScrollSpeed;

        base.AdvanceTowardsPosition();

        strength = _normalScrollSpeed;
        _isFastMoveModeOn = false;
    }

    protected override void AdvanceTowardsPosition()
    {
        // Components and the normal strength are looked up lazily on the first step.
        SetScrollData();
        var deltaTime = RealTime.deltaTime;

        var trigger = false;
        Vector3 before = _mTrans.localPosition;
        Vector3 after = NGUIMath.SpringLerp(_mTrans.localPosition, target, strength, deltaTime);

        // Within about 3.16 units (squared distance under 10) the panel snaps to target, stops,
        // and restores normal strength.
        if ((after - target).sqrMagnitude < 10f)
        {
            after = target;
            enabled = false;
            trigger = true;
            strength = _normalScrollSpeed;
        }

        _mTrans.localPosition = after;

        // Increase scroll speed
        strength = strength < Mathf.Pow(_normalScrollSpeed, 2) ? strength * Mathf.Pow(strength, 0.3f) : strength;

        // Update the legacy position as well
        Vector3 offset = after - before;
        // The clip offset moves opposite to the content so the clipped region stays fixed while
        // the content slides; a move of +20 on x lowers clipOffset.x by 20.
        var cv = _mPanel.clipOffset;
        cv.x -= offset.x;
        cv.y -= offset.y;
        _mPanel.clipOffset = cv;
        if (_mDrag != null)
        {
            _mDrag.UpdateScrollbars(false);
        }

        if (trigger && onFinished != null)
        {
            // current is set only while onFinished runs, so handlers can tell which spring
            // finished.
            current = this;
            onFinished();
            current = null;
        }
    }

    private void SetScrollData()
    {
        if (_mPanel == null)
        {
            _mPanel = GetComponent<UIPanel>();
        }

        if (_mDrag == null)
        {
            _mDrag = GetComponent<UIScrollView>();
        }

        if (_mTrans == null)
        {
            _mTrans = transform;
        }

        // A normal speed of zero is treated as unset and is taken from the current strength.
        if (_normalScrollSpeed == 0f)
        {
            _normalScrollSpeed = strength;
        }
    }
}
