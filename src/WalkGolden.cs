using UnityEngine;
using System.Collections.Generic;
using GameDataModel;

/// <summary>
/// Class for walk golden waves
/// </summary>
public class WalkGolden : Unit
{
    protected WalkGoldenData _currentData;
    protected UnitSimpleState _currentState;//current unit state
    protected List<UnitSimpleState> _states;//all unit states
    private Walk _walkComponent;//a component that controls how a unit is walking around
    private Replace _replaceComponent;//a component that controls how a unit is moving from shop to stock and back
    public bool CanWalk; //a value that tells if a unit can walk around
    private string _defaultGoldenTreasure = "walkgolden"; //default golden treasure for unit

    /// <summary>
    /// A method for initializing walk golden unit
    /// </summary>
    protected override void Initialize()
    {
        _currentData = GameData.GetModel<WalkGoldenDataModel>().GetWalkGolden(sid);
        _walkComponent = GetComponent<Walk>();
        _replaceComponent = GetComponent<Replace>();

        // Units coming from the shop or stock get their states later, in AfterPurchase. Until then
        // only walking is turned off.
        if (!replace.fromShopOrStock)
        {
            // configure unit states normally
            ConfigureStates(false);
        }
        else
        {
            //disable walk while being in stock or shop
            SetWalkEnabled(false);
        }
    }

    /// <summary>
    /// On unit click method
    /// </summary>
    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
        {
            CurrentStateClick();
        }
        else
        {
            // In the player's own world the camera first moves to the unit, and the state click
            // runs as the callback.
            MoveCameraToUnit(new CameraMoveToUnitComponent.CallbackFunction(CurrentStateClick));
        }
    }

    /// <summary>
    /// A method that calls a click on current unit state
    /// </summary>
    private void CurrentStateClick()
    {
        // _currentState is null until ConfigureStates has run.
        _currentState.Click();
    }

    /// <summary>
    /// A method for configuring unit states.
    /// </summary>
    protected void ConfigureStates(bool fromShop)
    {
        //create all states
        UnitProductState ps = new UnitProductState(this, unitData, _currentData.Time, 3, _currentData.SpeedUp);
        UnitProductCapacityState pcs = new UnitProductCapacityState(this, unitData, _currentData.Time, 3, _currentData.SpeedUp, _currentData.Capacity);
        UnitHarvestState hs = new UnitHarvestState(this, unitData, _currentData.Treasure);
        // A second harvest state, reached only after capacity is exhausted, so it can lead to
        // death or idle instead of back to production.
        UnitHarvestState hsNoProduct = new UnitHarvestState(this, unitData, _currentData.Treasure);
        UnitIdleState stateIdle = new UnitIdleState(this);
        UnitDeathState stateDeath = new UnitDeathState(this);
        string treasureId = GetGuestTreasure();
        UnitFriendWorldState fws = new UnitFriendWorldState(this, unitData, treasureId);

        //make links between states
        hs.NextStates = new List<UnitSimpleState>();
        hs.NextStates.Add(_currentData.Capacity > 0 ? pcs : ps);

        ps.NextStates = new List<UnitSimpleState> { hs };
        pcs.NextStates = new List<UnitSimpleState>();
        pcs.NextStates.Add(hs);

        if (!string.IsNullOrEmpty(_currentData.Treasure))
        {
            pcs.NextStates.Add(hsNoProduct);
            hsNoProduct.NextStates = new List<UnitSimpleState>();

            if (_currentData.Disappears)
            {
                hsNoProduct.NextStates.Add(stateDeath);
            }
            else
            {
                hsNoProduct.NextStates.Add(stateIdle);
            }
        }
        else
        {
            if (_currentData.Disappears)
            {
                pcs.NextStates.Add(stateDeath);
            }
            else
            {
                pcs.NextStates.Add(stateIdle);
            }
        }

        // Every state is listed so the subscribe and unsubscribe loops cover the same set.
        _states = new List<UnitSimpleState>() { ps, pcs, hs, hsNoProduct, stateIdle, stateDeath, fws };

        //subscribe to all events
        SubscribeOnStateEvents();

        //get correct state
        if (WorldManager.instance.IsFriendWorld)
        {
            _currentState = fws;
            _currentState.Go();
            return;
        }
        else if (fromShop || unitData.upgrade == 1)
        {
            //go to harvestable state
            _currentState = (!string.IsNullOrEmpty(_currentData.Treasure) && unitData.capacity >= _currentData.Capacity) ? hsNoProduct : hs;
        }
        else if (unitData.crafted != 0)
        {
            //go to product or prodCap state
            _currentState = _currentData.Capacity > 0 ? pcs : ps;
        }
        else
        {
            //go to idle
            _currentState = stateIdle;
        }

        // Walking is only re-enabled after a purchase, and only when CanWalk is set.
        if (fromShop && CanWalk)
        {
            // enable walk in shop
            SetWalkEnabled(true);
        }

        _currentState.Go();
    }

    /// <summary>
    /// Gets id of treasure that unit can give to world guest owner
    /// </summary>
    /// <returns>Id of treasure</returns>
    private string GetGuestTreasure()
    {
        // Guests get the unit's own treasure only if it defines a guest treasure. Otherwise they
        // get the default "walkgolden".
        if (!WorldManager.instance.IsFriendWorld)
        {
            return _currentData.Treasure;
        }

        TreasureData treasureData = GameData.GetModel<TreasureDataModel>().GetTreasureData(_currentData.Treasure);

        string treasureId = (treasureData.GetGuestTreasure()==null) ? _defaultGoldenTreasure : _currentData.Treasure;

        return treasureId;
    }

    /// <summary>
    /// Event that is executed after unit purchase completion
    /// </summary>
    public override void AfterPurchase()
    {
        base.AfterPurchase();

        //configure unit status carefully
        ConfigureStates(true);
    }

    /// <summary>
    /// Event that occurs when unit is being deleted from game(for example while hiding from stock)
    /// </summary>
    protected override void OnDestroy()
    {
        // _states stays null when states were never configured, for example when the unit is
        // destroyed while still in the shop or stock.
        if (_states != null)
        {
            UnsubscribeEvents();
        }
    }

    /// <summary>
    /// A method for subscribing to all events
    /// </summary>
    private void SubscribeOnStateEvents()
    {
        foreach(var state in _states)
        {
            state.StateChanged += ChangeCurrentState;
        }
    }

    /// <summary>
    /// A method for deleting all subscribes
    /// </summary>
    private void UnsubscribeEvents()
    {
        foreach (var state in _states)
        {
            state.StateChanged -= ChangeCurrentState;
        }
    }

    /// <summary>
    /// An action that occurs when it's time to change current unit state
    /// </summary>
    /// <param name="nextState">New unit state</param>
    private void ChangeCurrentState(UnitSimpleState nextState)
    {
        _currentState = nextState;
    }

    /// <summary>
    /// Sets walk enabled or disabled
    /// </summary>
    /// <param name="isEnabled">Is walk component enabled</param>
    private void SetWalkEnabled(bool isEnabled)
    {
        if (_walkComponent != null)
        {
            _walkComponent.enabled = isEnabled;
        }
    }
}
