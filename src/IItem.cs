/*
 * An item whose buttons can be set to OK or closed, or reset.
 */
using UnityEngine;

public interface IItem
{
    void SetButtonOk();
    void SetButtonClosed();
    void ResetButtons();
}
