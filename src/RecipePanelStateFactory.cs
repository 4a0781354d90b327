/*
 * Switches the recipe panel between an empty view, an available view and a locked view, and
 * returns the view that should be filled. Each call first shows only the empty view. Available and
 * Locked then swap it for their own view. Any other state, such as None, returns null and leaves
 * the empty view showing.
 */
using CustomLogger;
using UnityEngine;

public class RecipePanelStateFactory : MonoBehaviour
{
	[SerializeField] private GameObject emptyState;
	[SerializeField] private RecipeAvailableState availableState;
	[SerializeField] private RecipeLockedState lockedState;

	public RecipeState GetState(RecipeWindowState state)
	{
		DisableAll();

		RecipeState recipeState = null;
		switch (state)
		{
			case RecipeWindowState.Available:
				recipeState = availableState;
				break;
			case RecipeWindowState.Locked:
				recipeState = lockedState;
				break;
		}
		if (recipeState == null)
		{
			SetEmptyState();
		} else
		{
			NGUITools.SetActive(recipeState.gameObject, true);
			NGUITools.SetActive(emptyState, false);
		}
		return recipeState;
	}

	public void SetEmptyState()
	{
		DisableAll();
	}

	private void DisableAll()
	{
        // The empty view is turned on here, and GetState hides it again only when it finds a
        // matching state.
        NGUITools.SetActive(emptyState, true);
        NGUITools.SetActive(availableState.gameObject, false);
		NGUITools.SetActive(lockedState.gameObject, false);
	}
}
