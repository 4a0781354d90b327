/*
 * Keeps the five stock-window tab visuals in step, so that after ActivateTab only the tab matching
 * the given type shows its active state.
 */
using UnityEngine;

public class StockWindowTabItemsContainer : MonoBehaviour
{
    [SerializeField]
    private StockWindowTabItem all;
    [SerializeField]
    private StockWindowTabItem crop;
    [SerializeField]
    private StockWindowTabItem recipes;
    [SerializeField]
    private StockWindowTabItem decor;
    [SerializeField]
    private StockWindowTabItem important;

    public void ActivateTab(StockWindowTabType tabType)
    {
        // Resetting every tab first means the previously active tab is switched off. A tab type
        // with no case below leaves all five disabled.
        DisableAllTabs();
        switch (tabType)
        {
            case StockWindowTabType.All: all.ChangeStatus(true); break;
            case StockWindowTabType.Crop: crop.ChangeStatus(true); break;
            case StockWindowTabType.Decor: decor.ChangeStatus(true); break;
            // The Recipies enum value maps to the recipes field.
            case StockWindowTabType.Recipies: recipes.ChangeStatus(true); break;
            case StockWindowTabType.Important: important.ChangeStatus(true); break;
        }
    }

    private void DisableAllTabs()
    {
        all.ChangeStatus(false);
        crop.ChangeStatus(false);
        recipes.ChangeStatus(false);
        decor.ChangeStatus(false);
        important.ChangeStatus(false);
    }
}
