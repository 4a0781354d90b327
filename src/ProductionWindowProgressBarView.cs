/*
 * Shows the progress bar for a building by parsing it into ProgressBarData and passing that to the
 * state UI the factory picks for its State. The chosen state is kept, so SpeedUp goes to whichever
 * state is shown. SetDefaultState and Reset hide all states.
 */
using CustomLogger;
using System;
using UnityEngine;

class ProductionWindowProgressBarView : MonoBehaviour
{
    [SerializeField]
    private ProgressBarStateFactoryUI factory;

    private ProgressBarDataParser _progressBarParser;

    private ProgressBarStateUI _state;

    public void Initialize(Building targetBuilding)
    {
        // The parser must exist before UpdateView runs, so it is created here first.
        this._progressBarParser = new ProgressBarDataParser();

        this.UpdateView(targetBuilding);
    }

    public void UpdateView(Building targetBuilding)
    {
        if (_progressBarParser == null)
        {
            DebugLogger.Error(this, "Object is not initialized!", LogColor.red);
        }

        var data = _progressBarParser.ParseToProgressBarData(targetBuilding);

        UpdatePanel(data);
    }

    public void UpdatePanel(ProgressBarData progressBarData)
    {
        _state = factory.GetState(progressBarData.State);
        _state.Initialize(progressBarData);
    }

    public void SpeedUp()
    {
        _state.SpeedUp();
    }

    public void SetDefaultState()
    {
        factory.SetEmptyState();
    }

    public void Reset()
    {
        this.SetDefaultState();
    }
}
