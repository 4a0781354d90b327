/*
 * Moves a collectible unit through a graph of state objects. ConfigureStates builds the harvest,
 * production, idle, death and friend-world states, links them into transitions and picks a start
 * state from the saved data. Each state reports its successor through StateChanged, which replaces
 * _currentState, and clicks go to whichever state is current. Saved units are configured in
 * Initialize and purchased ones in AfterPurchase.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataModel;

public class Golden : Unit
{
    protected GoldenData _currentData;
    protected UnitSimpleState _currentState;
    protected List<UnitSimpleState> _states;
    /// <summary>
    /// Treasure id given to guests when the unit's treasure data defines no guest treasure.
    /// </summary>
    private string _defaultGoldenTreasure = "golden";

    /// <summary>
    /// Units placed from the shop or stock wait for AfterPurchase to build their states.
    /// </summary>
    protected override void Initialize()
    {
        _currentData = GameData.GetModel<GoldenDataModel>().GetGolden(sid);
        if (!replace.fromShopOrStock)
        {
            ConfigureStates(false);
        }
    }

    /// <summary>
    /// In the owner's world, the camera moves to the unit first and the click then runs as its
    /// callback.
    /// </summary>
    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
        {
            CurrentStateClick();
        }
        else
        {
            MoveCameraToUnit(CurrentStateClick);
        }
    }

    private void CurrentStateClick()
    {
        _currentState.Click();
    }

    protected void ConfigureStates(bool fromShop)
    {
        // A Capacity above zero routes harvests into the capacity-limited production state instead
        // of the plain one.
        var product = new UnitProductState(this, unitData, _currentData.Time, 3, _currentData.SpeedUp);
        var productCapacity = new UnitProductCapacityState(this, unitData, _currentData.Time, 3, _currentData.SpeedUp, _currentData.Capacity);
        var harvestTreasure = new UnitHarvestState(this, unitData, _currentData.Treasure);
        var harvestFinalTreasure = new UnitHarvestState(this, unitData, _currentData.FinalTreasure);
        var idleState = new UnitIdleState(this);
        var deathState = new UnitDeathState(this);
        var treasureStr = GetGuestTreasure();
        var friendWorldState = new UnitFriendWorldState(this, unitData, treasureStr);

        harvestTreasure.NextStates = new List<UnitSimpleState>();
        harvestTreasure.NextStates.Add(_currentData.Capacity > 0 ? (UnitSimpleState)productCapacity : product);
        product.NextStates = new List<UnitSimpleState> { harvestTreasure };

        productCapacity.NextStates = new List<UnitSimpleState>();
        productCapacity.NextStates.Add(harvestTreasure);

        // With a final treasure, the capacity state can lead to a last harvest, which then goes to
        // death or idle depending on Disappears. Without a final treasure, the capacity state
        // leads to death or idle directly.
        if (!string.IsNullOrEmpty(_currentData.FinalTreasure))
        {
            productCapacity.NextStates.Add(harvestFinalTreasure);
            harvestFinalTreasure.NextStates = new List<UnitSimpleState>();
            if (_currentData.Disappears)
            {
                harvestFinalTreasure.NextStates.Add(deathState);
            }
            else
            {
                harvestFinalTreasure.NextStates.Add(idleState);
            }
        }
        else if (_currentData.Disappears)
        {
            productCapacity.NextStates.Add(deathState);
        }
        else
        {
            productCapacity.NextStates.Add(idleState);
        }

        _states = new List<UnitSimpleState> { product, productCapacity, harvestTreasure, harvestFinalTreasure, idleState, deathState, friendWorldState };
        SubscribeOnStateEvents();
        // In a friend's world the friend-world state is the start, whatever the saved data says.
        if (WorldManager.instance.IsFriendWorld)
        {
            _currentState = friendWorldState;
            _currentState.Go();
            return;
        }
        // A new purchase, or a saved unit with upgrade 1, starts in a harvest. It is the final
        // harvest when a final treasure exists and the saved capacity has reached Capacity: with
        // Capacity 3, a saved 3 gives the final harvest and a saved 2 the normal one. A non-zero
        // crafted resumes production, and anything else starts idle.
        if (fromShop || unitData.upgrade == 1)
        {
            if (!string.IsNullOrEmpty(_currentData.FinalTreasure) && unitData.capacity >= _currentData.Capacity)
            {
                _currentState = harvestFinalTreasure;
            }
            else
            {
                _currentState = harvestTreasure;
            }
        }
        else if (unitData.crafted != 0)
        {
            _currentState = _currentData.Capacity > 0 ? (UnitSimpleState)productCapacity : product;
        }
        else
        {
            _currentState = idleState;
        }
        _currentState.Go();
    }

    /// <summary>
    /// In a friend's world, guests get the unit's own treasure only if its treasure data defines a
    /// guest treasure; otherwise they get the default.
    /// </summary>
    private string GetGuestTreasure()
    {
        if (!WorldManager.instance.IsFriendWorld)
        {
            return _currentData.Treasure;
        }
        var step = GameData.GetModel<TreasureDataModel>().GetTreasureData(_currentData.Treasure);
        var treasureStr = (step.GetGuestTreasure() == null) ? _defaultGoldenTreasure : _currentData.Treasure;
        return treasureStr;
    }

    public override void AfterPurchase()
    {
        base.AfterPurchase();
        ConfigureStates(true);
    }

    private void SubscribeOnStateEvents()
    {
        foreach (var state in _states)
        {
            state.StateChanged += ChangeCurrentState;
        }
    }

    private void UnsubscribeStateEvents()
    {
        foreach (var state in _states)
        {
            state.StateChanged -= ChangeCurrentState;
        }
    }

    private void ChangeCurrentState(UnitSimpleState nextState)
    {
        _currentState = nextState;
    }

    /// <summary>
    /// Detaches the handlers only if states were ever configured.
    /// </summary>
    protected override void OnDestroy()
    {
        if (_states != null)
            UnsubscribeStateEvents();
    }
}
