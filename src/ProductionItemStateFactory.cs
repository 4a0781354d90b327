/*
 * Switches between the three child views of a pool slot (empty, available and locked) so that one
 * of them is shown. GetState first resets to the empty view, then activates the view matching the
 * state and hides the empty one. SetEmptyState leaves only the empty view active.
 */
using GameDataModel;
using UnityEngine;

public class ProductionItemStateFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject emptyState;

    [SerializeField]
    private ProductionItemAvailableState availableState;

    [SerializeField]
    private ProductionItemLockedState lockedState;

    public ProductionItemState GetState(ProductionWindowItemState state)
    {
        DisableAll();

        ProductionItemState stateView = null;
        // Only Available and Locked map to a view.
        switch (state)
        {
            case ProductionWindowItemState.Available:
                stateView = availableState;
                break;
            case ProductionWindowItemState.Locked:
                stateView = lockedState;
                break;
        }
        
        NGUITools.SetActive(stateView.gameObject, true);

        if (stateView != null)
        {
            NGUITools.SetActive(emptyState, false);
        }

        return stateView;
    }

    public void SetEmptyState()
    {
        DisableAll();
    }

    private void DisableAll()
    {
        NGUITools.SetActive(emptyState, true);
        NGUITools.SetActive(availableState.gameObject, false);
        NGUITools.SetActive(lockedState.gameObject, false);
    }
}
