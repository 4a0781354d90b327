/*
 * Keeps at most two bubbles on screen. Initialize destroys any previous bubbles and centers the
 * first one. Each UpdateDialogs call shifts the bubbles up. With one bubble, it moves to the top.
 * With two, the upper one leaves and is destroyed by its tween, and the lower one moves to the top
 * and becomes _firstItem. The new bubble then enters at the bottom as _secondItem.
 */
using System;
using UnityEngine;

public class DialogWindowView : MonoBehaviour
{
    [SerializeField]
    private DialogItemFactory dialogItemFactory = default;

    private DialogItemComponent _firstItem = default;
    private DialogItemComponent _secondItem = default;

    private void DestroyDialogs()
    {
        if (_firstItem != null)
        {
            NGUITools.Destroy(_firstItem.gameObject);
        }

        if (_secondItem != null)
        {
            NGUITools.Destroy(_secondItem.gameObject);
        }

        _firstItem = null;
        _secondItem = null;
    }
    
    public void Initialize(DialogItemDTO dialogItem)
    {
        // Old bubbles are cleared before the null check, so they are removed even when the call
        // then throws.
        DestroyDialogs();
        if (dialogItem == null)
        {
            throw new ArgumentNullException("DialogWindowView! dialogItem is null");
        }
        
        _firstItem = dialogItemFactory.GetDialogItemComponent();
        _firstItem.Initialize(dialogItem);
        _firstItem.GoToCenter();
    }
    
    public void UpdateDialogs(DialogItemDTO dialogItem)
    {
        if (dialogItem == null)
        {
            throw new ArgumentNullException("DialogWindowView! dialogItem is null");
        }
        
        // Requires a prior Initialize; otherwise _firstItem is null here.
        if (_secondItem == null)
        {
            _firstItem.GoToScreenTop();
        }
        else
        {
            _firstItem.GoOutOfWindow();
            _secondItem.GoToScreenTop();
            // The leaving bubble is no longer referenced and is destroyed by its own tween
            // callback.
            _firstItem = _secondItem;
        }

        _secondItem = dialogItemFactory.GetDialogItemComponent();
        _secondItem.Initialize(dialogItem);
        _secondItem.GoToScreenBottom();
    }
    
}
