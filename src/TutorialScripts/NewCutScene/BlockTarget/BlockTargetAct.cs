/*
 * Locks a target for a tutorial step by disabling every Collider and UIDragScrollView under it,
 * then runs the sequence check at once. Without a target, it completes immediately.
 */
using TutorialScripts.NewCutScene;
using UnityEngine;

namespace TutorialScripts.NewCutScene.BlockTarget
{
    public class BlockTargetAct : BaseAct
    {
        private Camera mainCamera;

        private BlockTargetParameters blockTargetParameters;

        public override void Execute(BaseParameters parameters)
        {
            mainCamera = Camera.main;

            base.Execute(parameters);

            if (parameters.Target == null)
            {
                Complete();
                return;
            }

            // Must be set before LockTarget, which reads includeInactive from it. The cast throws
            // for other parameter types.
            blockTargetParameters = (BlockTargetParameters)parameters;

            checkParalelComplete();

            LockTarget(parameters.Target);

            checkSequenceComplete();

        }

        private void LockTarget(GameObject targetObject)
        {
            SetLockTargetWithChildren(targetObject, true);
        }

        private void SetLockTargetWithChildren(GameObject targetObject, bool Lock)
        {
            if (targetObject == null)
            {
                return;
            }

            bool includeInactive = blockTargetParameters.includeInactive;

            // With includeInactive false, components on inactive children are skipped and stay as
            // they are.
            Collider[] targetColliders = targetObject.GetComponentsInChildren<Collider>(includeInactive);
            UIDragScrollView[] targetUIDrags = targetObject.GetComponentsInChildren<UIDragScrollView>(includeInactive);


            foreach (Collider collider in targetColliders)
            {
                // The Lock argument maps directly: true disables these components and false
                // re-enables them.
                collider.enabled = !Lock;
            }

            foreach (UIDragScrollView UIDrag in targetUIDrags)
            {
                UIDrag.enabled = !Lock;
            }

        }

        /// <summary>
        /// Empty, so the target stays locked after this act is removed.
        /// </summary>
        public override void OnDestroyEvent()
        {

        }
    }
}
