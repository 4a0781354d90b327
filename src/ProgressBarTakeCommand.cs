/*
 * Collects a finished product from the take data's building, then refreshes the production
 * window's progress bar and recipe panels. It throws when that window is missing or of another
 * type.
 */
using System;

public class ProgressBarTakeCommand
{
    public void Execute(ProgressBarTakeData progressBarWorkData)
    {
        var win = (WindowManager.instance.GetWindow(WindowUtility.productionWindow) as ProductionWindowController);
        if (win == null)
        {
            throw new NullReferenceException("No ProductionWindowController!");
        }

        Building targetBuilding = progressBarWorkData.TargetBuilding;
        targetBuilding.Collect(false);

        win.UpdateProgressBarPanel();
        win.UpdateRecipePanel();
    }
}
