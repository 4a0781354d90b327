/*
 * Runs a pending callback once when the animator enters this state, then resets it to a no-op.
 */
using UnityEngine;
using System;

public class GrabbingBehaviour : StateMachineBehaviour {

	public Action OnGrabbingBegin = () => {
	};

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		OnGrabbingBegin ();
		OnGrabbingBegin = () => {
		};
	}
}
