/*
 * Runs a mining unit as a small state machine. Start loads the mining data by sid and builds a
 * construct, a mining and a friend-world state, each reporting its successor through StateChanged.
 * Clicks and help requests go to whichever state is current, after a camera move when not in a
 * friend world. The subscriptions made at setup are removed in OnDestroy.
 */
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

public class Mining : Unit
{
    private GameDataModel.MiningData _data;

    private UnitSimpleState _currentState;

    private List<UnitSimpleState> _states;

    public override void Start()
    {
        base.Start();
        _data = GameData.GetModel<MiningDataModel>().GetMining(sid);

        ConfigureStates();
    }

    /// <summary>
    /// Overrides the base with an empty body, so no base work-start logic runs for this unit.
    /// </summary>
    public override void StartWork(int upgrade, int crafted, string fid)
    {
        return;
    }

    public override bool OnHelp(object param)
    {
        base.OnHelp(param);
        CurrentStateClick();
        return true;
    }

    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
        {
            CurrentStateClick();
        }
        else
        {
            // The state click runs as the callback of the camera move.
            MoveCameraToUnit(CurrentStateClick);
        }
    }

    #region State machine

    private void CurrentStateClick()
    {
        _currentState.Click();
    }

    private void ConfigureStates()
    {
        var animator = GetComponent<Animator>();
        if (!animator)
        {
            animator = GetComponentInChildren<Animator>();
        }

        replace.cantBeRemoved = true;

        var constructState = new UnitConstructState(this, _data.Devel, animator);
        var miningState = new UnitMiningState(this, unitData, _data.OutMaterialAndCount, _data.MaxCapacity, _data.Time,
            animator);
        var friendState = new UnitFriendWorldState(this, unitData, _data.Treasure);

        // Construct leads only to mining; the friend-world state gets no successors here.
        constructState.NextStates = new List<UnitSimpleState>
        {
            miningState
        };

        _states = new List<UnitSimpleState>
        {
            constructState,
            miningState,
            friendState
        };

        SubscribeOnStateEvents();

        // At home, a development with any objects starts in the construct state, otherwise mining
        // starts directly; a friend world always uses the friend state and sets the animator Level
        // to the unit's level.
        if (!WorldManager.instance.IsFriendWorld)
        {
            if (_data.Devel.Obj.Count > 0)
            {
                _currentState = constructState;
            }
            else
            {
                _currentState = miningState;
            }
        }
        else
        {
            if (animator != null)
            {
                animator.SetInteger("Level", unitData.level);
            }
            _currentState = friendState;
        }

        // Go runs only after subscribing, so a state that switches at once still updates
        // _currentState.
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

    #endregion

    protected override void OnDestroy()
    {
        UnsubscribeStateEvents();
    }
}
