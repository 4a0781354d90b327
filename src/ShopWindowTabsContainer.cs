/*
 * Tab bar for the shop. Activating a tab first switches all six tabs to disabled and then the
 * chosen one to active, so at most one tab looks active. A tab type not listed in the switch
 * leaves all tabs disabled.
 */
using UnityEngine;

public class ShopWindowTabsContainer : MonoBehaviour
{
    [SerializeField] private ShopWindowTabItem newItems;
    [SerializeField] private ShopWindowTabItem plant;
    [SerializeField] private ShopWindowTabItem buildings;
    [SerializeField] private ShopWindowTabItem decor;
    [SerializeField] private ShopWindowTabItem resources;
    [SerializeField] private ShopWindowTabItem important;

    /// <summary>
    /// Example: Decor calls ChangeStatus(false) on all six tabs, then decor.ChangeStatus(true),
    /// leaving only decor's active visual shown.
    /// </summary>
    public void ActivateTab(ShopWindowTabType tabType)
    {
        DisableAllTabs();
        switch (tabType)
        {
            case ShopWindowTabType.New:
                newItems.ChangeStatus(true);
                break;
            case ShopWindowTabType.Plant:
                plant.ChangeStatus(true);
                break;
            case ShopWindowTabType.Buildings:
                buildings.ChangeStatus(true);
                break;
            case ShopWindowTabType.Decor:
                decor.ChangeStatus(true);
                break;
            case ShopWindowTabType.Resources:
                resources.ChangeStatus(true);
                break;
            case ShopWindowTabType.Important:
                important.ChangeStatus(true);
                break;
        }
    }

    private void DisableAllTabs()
    {
        newItems.ChangeStatus(false);
        plant.ChangeStatus(false);
        buildings.ChangeStatus(false);
        decor.ChangeStatus(false);
        resources.ChangeStatus(false);
        important.ChangeStatus(false);
    }
}
