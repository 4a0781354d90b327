/*
 * Builds the mining window data from a mining unit's record. The unit's string sid is parsed and
 * used to fetch both the mining record and the storage title. The icon and the per-period amount
 * come from the first entry of the mining record's output materials. The constructor rejects null
 * dependencies.
 */
using System;
using System.Linq;
using GameDataModel;

public class MiningWindowdDataParser
{
    private readonly MiningDataModel _miningDataModel;
    private readonly StorageDataModel _storageDataModel;
    private readonly SpriteManager _spriteManager;

    public MiningWindowdDataParser(MiningDataModel miningDataModel, StorageDataModel storageDataModel, SpriteManager spriteManager)
    {
        if(miningDataModel == null) throw new ArgumentNullException("miningDataModel is null");
        if(storageDataModel  == null) throw new ArgumentNullException("storageDataModel is null");
        if(spriteManager == null) throw new ArgumentNullException("spriteManager is null");

        _miningDataModel = miningDataModel;
        _storageDataModel = storageDataModel;
        _spriteManager = spriteManager;
    }

    public MiningWindowVO Parse(UnitData unitMiningData)
    {
        // int.Parse throws a FormatException when the sid is not numeric.
        var miningData = _miningDataModel.GetMining(int.Parse(unitMiningData.sid));
        var winData = new MiningWindowVO
        {
            Name = _storageDataModel.GetTitle(int.Parse(unitMiningData.sid)),
            MaterialIco = _spriteManager.GetSprite(miningData.OutMaterialAndCount.Keys.First()),
            MaxCapacity = miningData.MaxCapacity,
            IncreasePerTimePeriod = miningData.OutMaterialAndCount.Values.First()
        };
        return winData;
    }
}
