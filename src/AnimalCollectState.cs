/*
 * Handles the collection phase of the state-based animal. The reward is built once, when the state
 * is constructed. Go marks the saved data as awaiting collection and asks for a material icon.
 * Click pays the reward into stock, clears the flag and passes the reward to Collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AnimalCollectState : AnimalState
{
    private readonly Stock _stock;
    private readonly TreasuresManager _treasures;
    private readonly GameDataModel.AnimalData _animalData;

    private Dictionary<int, int> _reward;

    public event Action MaterialSampleRequired;
    public event Action<Dictionary<int, int>> Collected;

	public AnimalCollectState(GameDataModel.AnimalData animalData, AnimalExtraInfo extraInfo)
    {
        _animalData = animalData;
        _extraInfo = extraInfo;
        _stock = Stock.instance;
        _treasures = TreasuresManager.instance;

        ConfigurateReward();
    }

    /// <summary>
    /// Generated treasure plus the first Outs entry; for example, a treasure of {5:2} and outs
    /// {5:3} give {5:5}.
    /// </summary>
    private void ConfigurateReward()
    {
        _reward = new Dictionary<int,int>();
        _treasures.Generate(_animalData.Treasure, false, ref _reward);
        var currentOut = _animalData.Outs.First();
        // The output amount is added to any amount the treasure already holds for the sid.
        int existing;
        _reward.TryGetValue(currentOut.Key, out existing);
        _reward[currentOut.Key] = existing + currentOut.Value;
    }

    /// <summary>
    /// Pays the same dictionary on every collection, since it is built only in the constructor.
    /// </summary>
    public override void Click()
    {
        _stock.AddAll(_reward);

        _extraInfo.NeedsCollect = false;

        if (Collected != null)
            Collected(_reward);
    }

    public override void  Go()
    {
        _extraInfo.NeedsCollect = true;

        if (MaterialSampleRequired != null)
            MaterialSampleRequired();
    }
}
