/*
 * Cut-scene step that re-enables input on its Target. Every Collider and UIDragScrollView on
 * Target and its descendants is enabled, inactive ones too when includeInactive is set.
 * checkSequenceComplete follows in the same call. A null Target completes at once.
 */
namespace TutorialScripts.NewCutScene.UnblockTarget
{
    using TutorialScripts.NewCutScene;
    using UnityEngine;

    public class UnblockTargetAct : BaseAct
    {
        Camera mainCamera;

        UnblockTargetParameters unblockTargetParameters;
        public UnblockTargetAct() : base()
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

            // Must be stored before SetLockTargetWithChildren reads includeInactive. Parameters of
            // any other type throw InvalidCastException here.
            unblockTargetParameters = (UnblockTargetParameters) parameters;

            checkParalelComplete();
            UnlockTarget(parameters.Target);
            checkSequenceComplete();
        }

        void UnlockTarget(GameObject targetObject)
        {
            SetLockTargetWithChildren(targetObject, false);
        }

        /// <summary>
        /// Lock true disables the same components; here it is only called with false.
        /// </summary>
        void SetLockTargetWithChildren(GameObject targetObject, bool Lock)
        {
            if (targetObject == null)
            {
                return;
            }

            bool includeInactive = unblockTargetParameters.includeInactive;

            // GetComponentsInChildren includes targetObject's own components.
            Collider[] children = targetObject.GetComponentsInChildren<Collider>(includeInactive);
            UIDragScrollView[] scrollViews = targetObject.GetComponentsInChildren<UIDragScrollView>(includeInactive);

            foreach (Collider children1 in children)
            {
                children1.enabled = !Lock;
            }
            foreach (UIDragScrollView scrollView in scrollViews)
            {
                scrollView.enabled = !Lock;
            }
        }

        public override void OnDestroyEvent()
        {
        }
    }
}
