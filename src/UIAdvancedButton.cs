/*
 * Extends the NGUI button to raise OnTouchOver when a drag passes over it while this button is the
 * pressed object.
 */
using System;

public class UIAdvancedButton : UIButton
{
    public event Action OnTouchOver;
    protected override void OnDragOver()
    {
        base.OnDragOver();
        if (UICamera.currentTouch.pressed == gameObject)
        {
            if (OnTouchOver != null)
                OnTouchOver();
        }
    }
}
