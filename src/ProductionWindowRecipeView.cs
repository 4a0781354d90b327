/*
 * Fills the recipe panel of the production window. It parses the selected item and building into
 * recipe data and lets the state factory activate the matching view, which then initializes from
 * that data. The parser is created lazily on first use. The last item data is kept so that
 * UpdateView(building) can redraw for a different building. A null item parses to none data, and
 * for that the factory leaves the empty view showing.
 */
using System.Collections.Generic;

using CustomLogger;

using UnityEngine;

public class ProductionWindowRecipeView : MonoBehaviour
{
	[SerializeField, ReadOnlyInInspector] public List<RecipeWindowItem> Items;
	[SerializeField] private RecipePanelStateFactory factory;

	private RecipeState _state;
	private RecipeWindowDataParser _recipeDataParser;
	private ProductionWindowItemData _productionWindowItemData;

	public List<RecipeWindowItem> RecipeItems
	{
		get { return Items; }
	}

	public int TotalItemsCount
	{
		get { return Items.Count; }
	}

	public void Initialize(Building targetBuilding, ProductionWindowItemData productionWindowItemData)
	{
		if (_recipeDataParser == null) _recipeDataParser = new RecipeWindowDataParser();
        UpdateView(productionWindowItemData, targetBuilding);
    }

    public void Initialize(Building targetBuilding)
    {
        Initialize(targetBuilding, null);
    }

    public void UpdateView(ProductionWindowItemData productionWindowItemData, Building targetBuilding)
	{
		if (_recipeDataParser == null)
			_recipeDataParser = new RecipeWindowDataParser();

		// The item is stored before parsing, so a later single-argument UpdateView reuses it,
		// including a null.
		_productionWindowItemData = productionWindowItemData;
		RecipeData recipeData = _recipeDataParser.ParseToRecipeWindowData(productionWindowItemData, targetBuilding);

		// GetState returns null for states without a view, and then no state is initialized.
		_state = factory.GetState(recipeData.State);
		if (_state != null)
			_state.Initialize(recipeData);
	}

    public void UpdateView(Building targetBuilding)
    {
        UpdateView(_productionWindowItemData, targetBuilding);
    }

	public RecipeWindowItem FindItem(int targetSid, out int index)
	{
		// FindIndex gives -1 when no item has the sid, and indexing the list with -1 then throws
		// ArgumentOutOfRangeException.
		index = RecipeItems.FindIndex(item => item.Sid == targetSid);
		return RecipeItems[index];
	}

	public void SetDefaultState()
	{
		factory.SetEmptyState();
	}

	public void Reset()
	{
		SetDefaultState();
	}
}
