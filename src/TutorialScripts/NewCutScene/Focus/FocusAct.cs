/*
 * Moves the camera through CameraControl.Focus, either to a fixed position or to the step's
 * target, then reports completion once the move time has passed.
 */
using System.Collections;
using UnityEngine;


namespace TutorialScripts.NewCutScene.Focus
{
	public class FocusAct : BaseAct
	{
		Camera mainCamera;
		public FocusAct()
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
		    var camera = Camera.main.GetComponent<CameraControl>();

		    // A Position of exactly zero means "use the target", so the world origin cannot be
		    // chosen as an explicit position.
		    if (((FocusParameters)this.parameters).Position != Vector3.zero) {
		        camera.Focus(((FocusParameters)this.parameters).Position, ((FocusParameters)this.parameters).Time);
		    } else {
		        camera.Focus(parameters.Target.transform.position, ((FocusParameters)this.parameters).Time);
		    }

		    StartCoroutine(onMoveComplete());
		}

		public override void OnDestroyEvent()
		{
		}

		/// <summary>
		/// Waits Time plus 0.1 s before completing, for example 2.6 s for the default Time of 2.5.
		/// </summary>
		private IEnumerator onMoveComplete()
		{
			yield return new WaitForSeconds(((FocusParameters)parameters).Time + 0.1f);
			Debug.Log("////////////////////////////////////FOCUS COMPLETE");
            checkSequenceComplete();
		}
	}
}
