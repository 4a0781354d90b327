/*
 * Holds inspector-assigned UISaleItem references for a sales scroll.
 */
using UnityEngine;
public class SalesScrollContainer : MonoBehaviour
{
    public UISaleItem[] saleScrollItems;
}
