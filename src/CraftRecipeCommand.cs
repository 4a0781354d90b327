/*
 * Starts crafting a recipe in its target building after checking that the building is free and the
 * stock holds every material. A busy building and missing materials come back as Busy or
 * NoEnoughMaterials. A missing production window or building throws instead. On success the
 * materials are taken, the building starts work, the production window's progress and recipe
 * panels refresh, and quest and achievement progress is reported for the building.
 */
using System;
using System.Collections.Generic;
using CustomLogger;
using UnityEngine;
using Random = UnityEngine.Random;

public class CraftRecipeCommand
{
	private Stock _stock;
	private ShopItemsUnlockerService _unlockerService;

	public CraftRecipeCommand()
	{
		_stock = Stock.instance;
		_unlockerService = ShopItemsUnlockerService.Instance;
	}


	public Result Execute(RecipeAvailableData recipeData)
	{
        var windowController = WindowManager.instance.GetWindow(WindowUtility.productionWindow) as ProductionWindowController;
        if (windowController == null)
        {
            throw new NullReferenceException("No ProductionWindowController!");
        }
		Building building = recipeData.TargetBuilding;
		if (building == null)
		{
			throw new NullReferenceException("No building set!");
		}

		// A building waiting for collection counts as busy, as does the Busy flag the parser sets
		// for a building in the Product state.
		bool targetBuildingNotWork = recipeData.TargetBuilding.unitState == Unit.UnitState.NeedCollect;
		bool isTargetBuildingBusy = recipeData.Busy || targetBuildingNotWork;
		if (isTargetBuildingBusy)
		{
			return Result.Busy;
		}


		Dictionary<int, int> material = recipeData.GetMaterialsAsDictionary();

		// Every material sid must be held in at least its needed count, or nothing is taken from
		// stock.
		bool checkMatResult = Stock.instance.CheckMaterial(material);
		if (!checkMatResult)
		{
			return Result.NoEnoughMaterials;
		}

		_stock.TakeAll(material);
		if (building.unitState == Unit.UnitState.NeedCollect)
		{
			building.Collect(false);
		}

		building.StartWork(0, UnixTime.instance.GetNowTime(), recipeData.Fid.ToString());
        windowController.UpdateProgressBarPanel();
        windowController.UpdateRecipePanel();

        // A recipe with zero or negative craft time finishes at once: the bar is sped up and the
        // work finished right after it started.
        if (recipeData.FullCraftTime <= 0)
		{
            windowController.SpeedUpProgressBar();
			building.FinishWork();
		}
		TreasuresManager.instance.GenerateAskanceObjects(material, building.gameObject);
		// The quest check gets the building type, the recipe's output sid and its crafting count.
		QuestManager.instance.CheckAction(building.type, "crafting", recipeData.Sid, recipeData.CraftingCount, 0.5f);

		GameServicesManager.instance.ReportAchievementProgressBySid(AchievementType.CraftMaterial, building.sid);
		GameServicesManager.instance.ReportAchievementProgressBySid(AchievementType.CraftFood, building.sid);
		GameServicesManager.instance.ReportAchievementProgressBySid(AchievementType.CraftTreasure, building.sid);
		GameServicesManager.instance.ReportAchievementProgressBySid(AchievementType.CraftJam, building.sid);

		return Result.Success;
	}

	public enum Result
	{
		Success,
		Busy,
		NoEnoughMaterials
	}
}
