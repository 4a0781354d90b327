/*
 * Blocks interface input for a tutorial step. With a target, it turns the camera's tutorial
 * raycast on, stops camera movement unless cameraOn is set, disables all UIButton clicks, and then
 * runs the sequence check at once.
 */
using UnityEngine;
using TutorialScripts.NewCutScene;

namespace TutorialScripts.NewCutScene.BlockInterface
{
    public class BlockInterfaceAct : BaseAct
    {

        private Camera mainCamera;

    	public override void Execute(BaseParameters parameters)
    	{
    	    mainCamera = Camera.main;

    	    base.Execute(parameters);

    		if (parameters.Target == null)
    		{
    			Complete();
    			return;
    		}

            checkParalelComplete();

            var cameraControl = Camera.main.GetComponent<CameraControl>();
            cameraControl.TutorialRaycastOn(true);

            // parameters must be BlockInterfaceParameters, or this cast throws.
            if (!((BlockInterfaceParameters)parameters).cameraOn)
            {
                cameraControl.MoveDisable = true;
            }

            UIButton.canBeClicked = false;
            onBlockComplete();
    		
    	}

        public override void OnDestroyEvent()
        {}

        private void onBlockComplete()
        {
            checkSequenceComplete();
        }
    }
}
