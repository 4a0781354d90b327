/*
 * Cut-scene step that stops camera following by calling Follow(null) on the main camera's
 * CameraControl, then calls checkSequenceComplete in the same call. A null Target completes
 * without touching the camera.
 */
namespace TutorialScripts.NewCutScene.Unfollow
{
    using TutorialScripts.NewCutScene;
    using UnityEngine;

    public class UnfollowAct : BaseAct
    {
        Camera mainCamera;

        public UnfollowAct() : base()
        {
        }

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

            CameraControl cc = Camera.main.GetComponent<CameraControl>();
            cc.Follow(null);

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
