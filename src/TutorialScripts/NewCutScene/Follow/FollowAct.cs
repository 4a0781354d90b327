/*
 * Points the camera at the step's target through CameraControl.Follow and reports the step
 * complete straight away, without waiting for the camera.
 */
using UnityEngine;


namespace TutorialScripts.NewCutScene.Follow
{
	public class FollowAct : BaseAct
	{
		Camera mainCamera;
		public FollowAct()
		{
		}

		/// <summary>
		/// A missing target completes the step without touching the camera.
		/// </summary>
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
			var m_Camera = Camera.main.GetComponent<CameraControl>();
			m_Camera.Follow(parameters.Target);
			onFollowComplete();
		}

		public override void OnDestroyEvent()
		{
		}

		private void onFollowComplete()
		{
			checkSequenceComplete();
		}

	}
}
