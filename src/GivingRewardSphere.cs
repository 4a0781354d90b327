/*
 * Looks up an animal's data by the id held in the inherited capacity field. In the player's own
 * world, it shows a bonus item on the sphere; clicking grants generated treasure plus the animal's
 * first output. Initialze stores the id, reloads the data, rebuilds both states and picks one.
 * Start only reloads the data before running the base start. The friend-world state passes the
 * sphere's treasure to its base.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CustomLogger;

public class GivingRewardSphere : Sphere
{
    private Dictionary<int, int> _reward;
    private GameDataModel.AnimalData _deadAnimalData;

    private void Start()
    {
        SetDeadAnimalData();
        base.Start();
    }

    public void SetAnimalId(int animalId)
    {
        // The inherited capacity field is reused to hold the animal id, which SetDeadAnimalData
        // reads back.
        this.capacity = animalId;
        SetDeadAnimalData();
    }

    protected override void InitStates()
    {
        _friendWorldState = new GivingRewardSphereFriendWorldState(this, _sphereData.Treasure, gameObject);
        _ourWorldState = new GivingRewardSphereOurWorldState(this, _deadAnimalData, gameObject);
    }

    public void Initialze(int animalSid)
    {
        this.capacity = animalSid;
        SetDeadAnimalData();
        // States are rebuilt after the lookup because the our-world state copies _deadAnimalData
        // when it is constructed.
        InitStates();
        ChooseState();
    }

    public void DestroySelf()
    {
        DebugLogger.Log(null, "Reward sphere destroyed", LogColor.Green, LogPriority.Low);
        WorldManager.instance.DestroyUnit(this.replace);
        Destroy(this);
    }

    private void SetDeadAnimalData()
    {
        // Zero means no id has been set, so the previous data is kept, which is null on a fresh
        // sphere.
        if (this.capacity != 0)
            _deadAnimalData = GameData.GetModel<GameDataModel.AnimalDataModel>().GetAnimal(this.capacity);
    }
}

public class GivingRewardSphereFriendWorldState : SphereFriendWorldState
{
    public GivingRewardSphereFriendWorldState(Sphere sphere, string treasure, GameObject sphereGO) : base(sphere, treasure, sphereGO)
    {
    }
}

public class GivingRewardSphereOurWorldState : SphereOurWorldState
{
    private GameObject _sphereGO;
    private GameDataModel.AnimalData _deadAnimalData;
    private BonusItem _bonusItem;

    public GivingRewardSphereOurWorldState(Sphere sphere, GameDataModel.AnimalData deadAnimalData, GameObject sphereGO) : base(sphere)
    {
        _deadAnimalData = deadAnimalData;
        _sphereGO = sphereGO;
        // Activate runs in the constructor, so the bonus item appears as soon as the state is
        // built.
        Activate();
    }

    private void Activate()
    {
        // Without animal data no bonus item is created, and Click returns early for the same
        // reason.
        if (_deadAnimalData == null)
        {
            return;
        }
        
        var child = NGUITools.AddChild(_sphereGO, PrefabsManager.instance.bonusItem);
        _bonusItem = child.GetComponent<BonusItem>();
        // Outs must hold at least one entry, because First() throws on an empty sequence.
        _bonusItem.Create(_sphereGO.GetComponent<Unit>(), _deadAnimalData.Outs.First().Key);
        _bonusItem.SetPos(_sphereGO);
    }
    public override void Click()
    {
        if(_deadAnimalData == null)
        {
            return;
        }
        Dictionary<int, int> treasures = new Dictionary<int, int>();
        TreasuresManager.instance.Generate(_deadAnimalData.Treasure, false, ref treasures, TreasuresManager.TreasureType.SIMPLE);
        var savedOut = _deadAnimalData.Outs.First();
        // If the generated treasure already holds this item id, the amounts are summed.
        int existing;
        treasures.TryGetValue(savedOut.Key, out existing);
        // Example: generated {5:2} with saved out (5,3) gives {5:5}; a missing key reads as 0 and
        // is simply added.
        treasures[savedOut.Key] = existing + savedOut.Value;
        Stock.instance.AddAll(treasures);
        _bonusItem.MakeBonus(treasures);
        _sphereGO.GetComponent<Animator>().SetTrigger("Disappear");
    }
}
