/*
 * Refreshes the production window's progress bar and recipe panels after a progress bar completes,
 * and throws if the production window is missing or of another type.
 */
using System;

public class OnProgressBarFinishCommand
{
    public void Execute(ProgressBarWorkData progressBarWorkData, bool IsBoosted)
    {
        var win = WindowManager.instance.GetWindow(WindowUtility.productionWindow) as ProductionWindowController;
        if (win == null)
        {
            throw new NullReferenceException("No ProductionWindowController!");
        }

        win.UpdateProgressBarPanel();
        win.UpdateRecipePanel();
    }
}
