/*
 * Cut-scene step that ends the tutorial's input lock. It turns tutorial raycasting off on the main
 * camera's CameraControl, leaves the teach phase, and re-enables camera movement and UIButton
 * clicks. It then calls checkSequenceComplete in the same call. A null Target completes without
 * changing anything.
 */
namespace TutorialScripts.NewCutScene.UnblockInterface
{
    using TutorialScripts.NewCutScene;
    using UnityEngine;

    public class UnblockInterfaceAct : BaseAct
    {
        Camera mainCamera;

        public UnblockInterfaceAct() : base()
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
            cc.TutorialRaycastOn(false);

            // These changes are global and outlive this act.
            WorldManager.instance.teachPhase = TeachPhase.NOT_TEACH;
            cc.MoveDisable = false;
            UIButton.canBeClicked = true;
            onUnblockComplete();
        }

        public override void OnDestroyEvent()
        {
        }

        private void onUnblockComplete()
        {

            checkSequenceComplete();
        }
    }
}
