/*
 * Tab visual that switches between two child objects: ChangeStatus(true) shows the active one and
 * hides the disabled one, and false does the reverse.
 */
using UnityEngine;

public class StockWindowTabItem : MonoBehaviour
{
    [SerializeField]
    private GameObject activeStatus;

    [SerializeField]
    private GameObject disableStatus;

    public void ChangeStatus(bool isActive)
    {
        NGUITools.SetActive(activeStatus, isActive);
        NGUITools.SetActive(disableStatus, !isActive);
    }
}
