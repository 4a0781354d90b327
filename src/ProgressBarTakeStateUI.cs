/*
 * Take state of the progress bar, showing the ready text, the button text and the finished
 * product's icon. Initialize checks the inspector fields, accepts only ProgressBarTakeData and
 * creates a new take command. The button click runs that command and then starts the icon's
 * fly-away animation.
 */
using CustomLogger;
using System;
using UnityEngine;

public class ProgressBarTakeStateUI : ProgressBarStateUI
{
    [SerializeField]
    private UILabel _takeLabel;

    [SerializeField]
    private FinishedItem _finishedItem;

    [SerializeField]
    private UILabel _takeButtonLabel;

    private ProgressBarTakeData _progressBarTakeData;
    private RecipeWindowItemResult _recipeWindowItemResult;
    private ProgressBarTakeCommand _progressBarTakeCommand;

    private ProgressBarTakeStateUI()
    {
    }

    public override void Initialize(ProgressBarData progressBarData)
    {
        base.Initialize(progressBarData);

        if (_takeLabel == null)
        {
            DebugLogger.Error(this, "MainLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);
        }

        if (_finishedItem == null)
        {
            DebugLogger.Error(this, "_finishedItem field is not set! Please set it in Object Inspector!",
                LogColor.red);
        }

        if (_takeButtonLabel == null)
        {
            DebugLogger.Error(this, "TakeButtonLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);
        }

        this._progressBarTakeData = progressBarData as ProgressBarTakeData;
        if (_progressBarTakeData == null)
        {
            // Null or non-take data throws here, before the command and labels are set.
            throw new ArgumentNullException("ProgressBarEmptyState: _progressBarEmptyData is null!");
        }

        this._progressBarTakeCommand = new ProgressBarTakeCommand();

        this.SetProperties(_progressBarTakeData);
    }

    private void SetProperties(ProgressBarTakeData progressBarTakeData)
    {
        this._takeLabel.text = progressBarTakeData.TakeString;
        this._takeButtonLabel.text = progressBarTakeData.TakeButtonString;
        this._finishedItem.Initialization(progressBarTakeData.Sid);
    }

    public void TakeButonClick()
    {
        // Collecting comes first and refreshes the window panels. Only then does the finished item
        // clear its icon and launch the flying copy, which still uses the sid set by
        // SetProperties.
        this._progressBarTakeCommand.Execute(_progressBarTakeData);
        this._finishedItem.OnTakeButtonClick();
    }
}
