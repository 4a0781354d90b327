/*
 * Holds a checked and an unchecked object for one order slot and controls their visibility and
 * draw order.
 */
using UnityEngine;

public class TradeCheckMark : MonoBehaviour
{
    public GameObject checkedObject;
    public GameObject uncheckedObject;

    private bool isChecked;

    public void Start()
    {
    }


    /// <summary>
    /// Shows exactly one of the two objects.
    /// </summary>
    public void SetChecked(bool isChecked)
    {
        this.isChecked = isChecked;
        updateState();
    }

    private void updateState()
    {
        if (isChecked)
        {
            checkedObject.SetActive(true);
            uncheckedObject.SetActive(false);
        }
        else
        {
            checkedObject.SetActive(false);
            uncheckedObject.SetActive(true);
        }
    }

    /// <summary>
    /// Applies to every SpriteRenderer on this object and its children, one order above the given
    /// value, so the marks draw over a sprite that uses that layer and order.
    /// </summary>
    public void SetSortLayer(string layerName, int order = 0) // korrektyirovka sllojutschej nakladki
    {
        SpriteRenderer[] objects = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer obj in objects)
        {
            obj.sortingLayerName = layerName;
            obj.sortingOrder = order + 1;
        }
    }
}
