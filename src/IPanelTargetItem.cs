/*
 * An item that a panel targets and that can be selected or cleared.
 */
using UnityEngine;

public interface IPanelTargetItem
{
    void ClearSelect();
    void SetSelect();
}
