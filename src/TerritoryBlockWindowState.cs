/*
 * Base for the territory window's panels. It holds the controller that subclasses set in
 * Initialize, and shows or hides the panel's GameObject.
 */
using UnityEngine;

public class TerritoryBlockWindowState : MonoBehaviour
{
    protected TerritoryBlockWindowController CurrentWindow;

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
