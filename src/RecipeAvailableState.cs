/*
 * Draws an available recipe as one row per material plus a result row with the craft button, and
 * forwards row events to the buy, find and craft commands. Initialize casts the data, creates new
 * commands and calls SetProperties. SetProperties asks RecipeWindowModel for the previous and new
 * material counts to choose between rebuilding the rows and refilling the existing ones. When
 * crafting lacks materials, every material row plays an outline animation.
 */
using System;
using System.Collections.Generic;
using GameDataModel;
using CustomLogger;
using UnityEngine;

public class RecipeAvailableState : RecipeState
{
	[SerializeField] protected RecipeWindowItem MaterialItem_Prefab;
	[SerializeField] protected RecipeWindowItemResult ResultItem_Prefab;
	[SerializeField] protected UIGrid RecipeGrid;

	private RecipeAvailableData _recipeData;
	private BuyRecipeItemCommand _buyRecipeMaterialCommand;
	private CraftRecipeCommand _craftRecipeCommand;
	private FindRecipeMaterialCommand _findRecipeMaterialCommand;
	private RecipeWindowModel _recipeModel;
	private List<RecipeWindowItem> _recipeWindowItems;
	private RecipeWindowItemResult _recipeWindowItemResult;

	private RecipeAvailableState()
	{
		_recipeWindowItems = new List<RecipeWindowItem>();
		_recipeModel = new RecipeWindowModel();
	}

	public override void Initialize(RecipeData recipeData)
	{
		base.Initialize(_recipeData);

		if (MaterialItem_Prefab == null)
		{
			DebugLogger.Error(this, "MaterialItem_Prefab field is not set! Please set it in Object Inspector!");
		}
		if (ResultItem_Prefab == null)
		{
			DebugLogger.Error(this, "ResultItem_Prefab field is not set! Please set it in Object Inspector!");
		}
		if (RecipeGrid == null)
		{
			DebugLogger.Error(this, "RecipeGrid field is not set! Please set it in Object Inspector!");
		}

		// Any data other than RecipeAvailableData throws, so the factory must pair this view with
		// the Available state.
		_recipeData = recipeData as RecipeAvailableData;
		if (_recipeData == null)
		{
			throw new ArgumentNullException("RecipeItemAvailableState: _recipeData is null!");
		}

		// The commands are created again on each Initialize, and the row handlers call whichever
		// instances are current.
		_buyRecipeMaterialCommand = new BuyRecipeItemCommand();
		_craftRecipeCommand = new CraftRecipeCommand();
		_findRecipeMaterialCommand = new FindRecipeMaterialCommand();

		SetProperties(_recipeData);
	}

	private void SetProperties(RecipeAvailableData _recipeData)
	{
		int newSize;
		int oldSize;
		_recipeModel.Initialize(_recipeData.MaterialList, out oldSize, out newSize);

		// Rows are rebuilt when the material count changes or no result item exists yet. Otherwise the existing rows are
		// filled again by index, which assumes the same order of materials.
		if (newSize != oldSize || _recipeWindowItemResult == null)
		{
			// logic for count swich

			NGUITools.DestroyChildren(RecipeGrid.transform);
			// DestroyChildren removes the row objects, including the old result row, so the list
			// is cleared to drop their references.
			_recipeWindowItems.Clear();
			foreach (var recipe in _recipeData.MaterialList)
			{
				var item = RecipeGrid.gameObject.AddChild(MaterialItem_Prefab);
				item.Initialize(recipe);

				// Handlers are attached only to newly built rows; refilled rows keep the
				// subscriptions they already have.
				item.OnBuyButonClick += RecipeWindowItem_OnBuy;
				item.OnFindButonClick += RecipeWindowItem_OnFind;

				_recipeWindowItems.Add(item);
			}

			// The result row is added after the material rows, so it comes last in the grid.
			_recipeWindowItemResult = RecipeGrid.gameObject.AddChild(ResultItem_Prefab);

			_recipeWindowItemResult.OnCraftButonClick += RecipeWindowItem_OnCreate;
			// The first row, if there is one, drops its sign.
			if (_recipeWindowItems.Count > 0)
				_recipeWindowItems[0].DeleteSign();
		} else
		{
			// Rows are refilled by position; for example, two materials before and after reuse
			// rows 0 and 1 even when the sids differ.
			for (int i = 0; i < _recipeData.MaterialList.Count; i++)
			{
				var recipeData = _recipeData.MaterialList[i];
				_recipeWindowItems[i].Initialize(recipeData);
			}
		}

		// The result row is re-initialized on both paths, so its data always matches the newest
		// recipe.
		_recipeWindowItemResult.Initialize(_recipeData);

		// Reposition lays out the grid after rows have been added or changed.
		RecipeGrid.Reposition();
	}

	private void RecipeWindowItem_OnBuy(int materialSid, int count, int priceSid, int price)
	{
		_buyRecipeMaterialCommand.Execute(materialSid, count, priceSid, price);
	}

	private void RecipeWindowItem_OnCreate(RecipeAvailableData recipeData)
	{
		CraftRecipeCommand.Result result = _craftRecipeCommand.Execute(recipeData);
		// Only NoEnoughMaterials gives feedback here; Busy and Success produce no visible response
		// from this handler.
		if (result == CraftRecipeCommand.Result.NoEnoughMaterials)
		{
			foreach (var item in _recipeWindowItems)
			{
				item.StartOutlineAnimation();
			}
		}
	}

	private void RecipeWindowItem_OnFind(int sid)
	{
		_findRecipeMaterialCommand.Execute(sid);
	}
}
