/*
 * A producing unit driven by linked states: construct leads to product, harvest loops back to
 * product, and a separate friend-world state exists. Start loads TributeData by sid and builds the
 * states. Each state's StateChanged event replaces _currentState, and clicks go to the current
 * state, after a camera move in the player's own world. The first state is friend-world in a
 * friend's world, harvest at upgrade 1, and construct otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataModel;

public class Tribute : Unit
{
    private TributeData _currentData;
    private UnitSimpleState _currentState;
    private UnitSimpleState[] _states;
    
    public override void Start()
    {
        base.Start();
        _currentData = GameData.GetModel<TributeDataModel>().GetTribute(sid);
        
        ConfigureStates();
    }

    public override void StartWork(int upgrade, int crafted, string fid)
    {
    }

    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
            CurrentStateClick();
        else
        {
            MoveCameraToUnit(CurrentStateClick);
        }
    }

    public override bool OnHelp(object param)
    {
        base.OnHelp(param);
        Clicked();
        return true;
    }

    private void CurrentStateClick()
    {
        _currentState.Click();
    }

    private void ConfigureStates()
    {
        var animator = GetComponent<Animator>();
        // The Animator may sit on a child object instead.
        if (!animator) 
            animator = GetComponentInChildren<Animator>();

        UnitConstructState constructState = new UnitConstructState(
            this, _currentData.Devel, animator);

        UnitProductState productState = new UnitProductState(this, unitData, _currentData.CraftingRewardTime,
            _currentData.SpeedUpCurrency, _currentData.SpeedUpPrice);
        
        UnitHarvestState harvestState = new UnitHarvestState(this ,unitData, _currentData.Treasure);

        UnitFriendWorldState friendWorldState = new UnitFriendWorldState(
            this, unitData, _currentData.Treasure);

        constructState.NextStates = new List<UnitSimpleState>() { productState };
        productState.NextStates = new List<UnitSimpleState>() { harvestState };
        // Harvest leads back to product, so after construction the unit cycles between producing
        // and harvesting.
        harvestState.NextStates = new List<UnitSimpleState>() { productState };

        _states = new UnitSimpleState[4];
        _states[0] = constructState;
        _states[1] = productState;
        _states[2] = harvestState;
        _states[3] = friendWorldState;
        
        SubscribeOnStateEvents();

        if (!WorldManager.instance.IsFriendWorld)
        {
            if (_unitData.upgrade == 1)
            {
                // Level is set to the count of Devel.Obj entries for a unit that is already built.
                animator.SetInteger("Level", _currentData.Devel.Obj.Count);
                _currentState = harvestState;
            }
            else 
                _currentState = constructState;
        }
        else
        {
            animator.SetInteger("Level", _currentData.Devel.Obj.Count);
            _currentState = friendWorldState;
        }
        // Go is called after subscribing, so transitions it raises update _currentState.
        _currentState.Go();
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

    protected override void OnDestroy()
    {
        // Detaches this unit from every state's event.
        UnsubscribeStateEvents();
    }
}
