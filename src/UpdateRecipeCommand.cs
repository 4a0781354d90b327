/*
 * Checks a recipe item and the production window. It throws ArgumentNullException for a null item,
 * and NullReferenceException when the production window is not a ProductionWindowController.
 */
using System;
using CustomLogger;
using UnityEngine;

public class UpdateRecipeCommand
{
    public void Execute(RecipeWindowItem recipeWindowItem)
    {
        if (recipeWindowItem == null)
        {
            throw new ArgumentNullException("UpdateRecipeCommand! recipeWindowItem is null");
        }

        var windowController = WindowManager.instance.GetWindow(WindowUtility.productionWindow) as ProductionWindowController;
        if (windowController == null)
        {
            throw new NullReferenceException("No ProductionWindowController!");
        }
    }
}
