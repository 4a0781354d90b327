/*
 * Drives a decoration unit through two states: Start loads its data by sid and builds a
 * construction state that leads to an idle state, and each state reports transitions through
 * StateChanged. At home the unit starts in construction. In a friend world it sets the animator's
 * Level to the saved level and starts idle. A click pans the camera to the unit, then passes the
 * click to the current state.
 */
using UnityEngine;
using GameDataModel;

public class Singledecor : Unit {

	SingledecorData _data;
	
	UnitSimpleState _currentState;
	
	UnitSimpleState[] _states;
	
	public override void Start() {
		base.Start();
		
		_data = GameData.GetModel <GameDataModel.SingledecorDataModel>().GetSingledecor(sid);

        ConfigureStates ();
	}
	
	public override void Clicked()
	{
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("x", transform.position.x, "y", transform.parent.transform.position.y - 2, "time", 1f));
		CurrentStateClick ();
	}

	private void CurrentStateClick()
	{
		_currentState.Click ();
	}

	void ConfigureStates ()
	{
		var animatorForConstructionState = GetComponent <Animator> ();
		// Falls back to an Animator on a child when the object has none of its own.
		if (!animatorForConstructionState) animatorForConstructionState = GetComponentInChildren <Animator>();
		var constructState = new UnitConstructState (this, _data.Devel, animatorForConstructionState);
		var idleState = new UnitIdleState (this);
		constructState.NextStates = new System.Collections.Generic.List <UnitSimpleState>() { idleState };
		
		_states = new UnitSimpleState[2];
		_states[0] = constructState;
		_states[1] = idleState;
		
		SubscribeOnStateEvents ();
		
		if (!WorldManager.instance.IsFriendWorld)
		{
			_currentState = constructState;
		}
		else
		{
			animatorForConstructionState.SetInteger ("Level", unitData.level);
			_currentState = idleState;
		}
		
		_currentState.Go ();
	}
	
	void SubscribeOnStateEvents ()
	{
		foreach (var state in _states)
			state.StateChanged += ChangeCurrentState;
	}

	void UnsubscribeStateEvents()
	{
		foreach (var state in _states)
			state.StateChanged -= ChangeCurrentState;
	}
	
	private void ChangeCurrentState (UnitSimpleState nextState)
	{
		_currentState = nextState;
	}


	
	public override bool OnHelp(object param) {
		Clicked();
		return true;
	}
	
	protected override void OnDestroy () {
		// Unsubscribes from both states built in ConfigureStates.
		UnsubscribeStateEvents ();
	}
}
