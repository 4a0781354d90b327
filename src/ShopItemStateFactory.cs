/*
 * Switches a shop slot between mutually exclusive visual states, each held on its own child
 * object, with an empty placeholder shown when no state applies. Every request first hides all
 * state objects and shows the placeholder. It then enables the object for the requested state and
 * hides the placeholder, so only one of them is visible at a time.
 */
using UnityEngine;

public class ShopItemStateFactory : MonoBehaviour
{
    [SerializeField] private GameObject emptyState;
    [SerializeField] private ShopItemBuyState buyState;
    [SerializeField] private ShopItemFindState findState;
    [SerializeField] private ShopItemBoughtState boughtState;
    [SerializeField] private ShopItemGoldenState goldenState;
    [SerializeField] private ShopItemLockedState lockedState;

    /// <summary>
    /// Returns the enabled state component so the caller can subscribe to it and fill it with data.
    /// Example: Golden hides all five state objects, enables goldenState and then hides emptyState.
    /// </summary>
    public ShopItemState GetState(ShopWindowItemState state)
    {
        DisableAll();
        ShopItemState stateContainer = null;
        switch (state)
        {
            case ShopWindowItemState.Buy:
                stateContainer = buyState;
                break;
            case ShopWindowItemState.Find:
                stateContainer = findState;
                break;
            case ShopWindowItemState.Bought:
                stateContainer = boughtState;
                break;
            case ShopWindowItemState.Golden:
                stateContainer = goldenState;
                break;
            case ShopWindowItemState.Locked:
                stateContainer = lockedState;
                break;
        }
        NGUITools.SetActive(stateContainer.gameObject, true);
        if (stateContainer != null)
        {
            NGUITools.SetActive(emptyState, false);
        }
        return stateContainer;
    }

    public void SetEmptyState()
    {
        DisableAll();
    }

    /// <summary>
    /// Leaves only the placeholder visible; both GetState and SetEmptyState start from this.
    /// </summary>
    private void DisableAll()
    {
        NGUITools.SetActive(emptyState, true);
        NGUITools.SetActive(buyState.gameObject, false);
        NGUITools.SetActive(findState.gameObject, false);
        NGUITools.SetActive(boughtState.gameObject, false);
        NGUITools.SetActive(goldenState.gameObject, false);
        NGUITools.SetActive(lockedState.gameObject, false);
    }
}
