/*
 * Turns a tab selection into an event: OpenTab raises TabChoose with the chosen tab, which
 * ShopWindowController handles while it is enabled. Each read-only property returns one fixed tab
 * value, giving callers one member per tab to pass to OpenTab.
 */
using UnityEngine;


public class ShopWindowTabController : MonoBehaviour {

    public event System.Action<ShopWindowTabType> TabChoose;

    public ShopWindowTabType New
    {
        get
        {
            return ShopWindowTabType.New;
        }
    }

        public ShopWindowTabType Plant
    {
        get
        {
            return ShopWindowTabType.Plant;
        }
    }

    public ShopWindowTabType Buildings
    {
        get
        {
            return ShopWindowTabType.Buildings;
        }
    }

    public ShopWindowTabType Decor
    {
        get
        {
            return ShopWindowTabType.Decor;
        }
    }

    public ShopWindowTabType Resources
    {
        get
        {
            return ShopWindowTabType.Resources;
        }
    }

    public ShopWindowTabType Important
    {
        get
        {
            return ShopWindowTabType.Important;
        }
    }


    public void OpenTab(ShopWindowTabType tabToOpen)
    {
        // With no subscribers the call does nothing.
        if (TabChoose != null)
        {
            TabChoose(tabToOpen);
        }
    }

}
