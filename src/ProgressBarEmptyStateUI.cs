/*
 * Empty progress bar state, which shows the nothing-in-production text from ProgressBarEmptyData
 * in its main label.
 */
using CustomLogger;
using System;
using UnityEngine;

public class ProgressBarEmptyStateUI : ProgressBarStateUI
{
    [SerializeField]
    protected UILabel MainLabel;

    private ProgressBarEmptyData _progressBarEmptyData;
    private RecipeWindowItemResult _recipeWindowItemResult;

    private ProgressBarEmptyStateUI()
    {
    }

    public override void Initialize(ProgressBarData progressBarData)
    {
        base.Initialize(progressBarData);

        // The missing-label check only logs an error; it does not stop Initialize.
        if (MainLabel == null)
        {
            DebugLogger.Error(this, "MainLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);
        }

        this._progressBarEmptyData = progressBarData as ProgressBarEmptyData;
        // Any data that is not ProgressBarEmptyData, null included, becomes null through the as
        // cast, and Initialize then throws.
        if (_progressBarEmptyData == null)
        {
            throw new ArgumentNullException("ProgressBarEmptyState: _progressBarEmptyData is null!");
        }

        this.SetProperties(_progressBarEmptyData);
    }

    private void SetProperties(ProgressBarEmptyData progressBarWorkData)
    {
        this.MainLabel.text = progressBarWorkData.NothingProductionText;
    }
}
