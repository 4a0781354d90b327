/*
 * Destroys the step's target object and then reports the step complete; with no target, it
 * completes at once.
 */
using System;
using UnityEngine;


namespace TutorialScripts.NewCutScene.Destroy
{

	public class DestroyAct : BaseAct
	{
		Camera mainCamera;
		public DestroyAct()
		{
		}

		public override void Execute(BaseParameters parameters)
		{
			mainCamera = Camera.main;
			base.Execute(parameters);
			if(parameters.Target == null)
			{
                Complete();
				return;
			}
			checkParalelComplete();
			// This act lives on the target, so the act itself is destroyed too. Unity defers the
			// destruction to the end of the frame, which lets the completion check below still
			// run.
			UnityEngine.Object.Destroy(parameters.Target);
			onDestroyComplete();
		}

		public override void OnDestroyEvent()
		{
		}

		private void onDestroyComplete()
		{
			checkSequenceComplete();
		}
	}
}
