/*
 * TutorialHit passes trigger entries on as an event. TutorialUnit raises press and release events
 * both from direct MouseDown and MouseUp calls and from NGUI's OnPress message, and raises a
 * separate click event from NGUI's OnClick.
 */
using System;
using UnityEngine;
public class TutorialHit : MonoBehaviour
{
    public event Action<Collider> OnColliderHit;

    public void OnTriggerEnter(Collider other)
    {
        if (OnColliderHit != null)
            OnColliderHit(other);
    }
}

public class TutorialUnit : MonoBehaviour, ITutorialUnit
{
    public event Action OnNGUIClick;
    public event Action OnMouseDownUnit;
    public event Action OnMouseUpUnit;

    public void MouseDown()
    {
        if (OnMouseDownUnit != null)
        {
            OnMouseDownUnit();
        }
    }

    public void MouseUp()
    {
        if (OnMouseUpUnit != null)
        {
            OnMouseUpUnit();
        }
    }

    /// <summary>
    /// NGUI sends OnPress with true on touch down and false on release; these map to the same
    /// events that MouseDown and MouseUp raise.
    /// </summary>
    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            if (OnMouseDownUnit != null)
            {
                OnMouseDownUnit();
            }
        }
        else
        {
            if (OnMouseUpUnit != null)
            {
                OnMouseUpUnit();
            }
        }
    }

    /// <summary>
    /// NGUI sends OnClick after a press and release on this object; it raises its own event, apart
    /// from the press events.
    /// </summary>
    private void OnClick()
    {
        if (OnNGUIClick != null)
        {
            OnNGUIClick();
        }
    }
}
