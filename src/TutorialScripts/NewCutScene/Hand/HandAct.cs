/*
 * Shows the sliding-finger hint for a tutorial step. With an empty Name, Execute runs a coroutine
 * that treats From and To as local to the NGUI UI camera and converts them to world space;
 * otherwise it uses them unchanged on a custom object. Each coroutine waits 0.1 s and then, unless
 * a hint already sits in HelpManager.Instance.fingerSlideTip, adds a FingerSlideTipController to
 * the target, stores it in that shared slot and starts it. OnDestroyEvent unhandles whatever hint
 * the slot holds.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScripts.NewCutScene.Hand
{
    public class HandAct : BaseAct  
    {
        private Camera mainCamera;
        private GameObject anchorForArrow;
        private HandParameters handParams;

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);
            mainCamera = Camera.main;
            // A missing target ends the step at once, before handParams is read or any coroutine
            // starts.
            if (this.parameters.Target == null) { Complete(); return; }

            handParams = parameters as HandParameters;
            checkParalelComplete();

            if (string.IsNullOrEmpty(this.parameters.Name))
            {
                StartCoroutine(AddHandToScene());
            }
            else
            {
                StartCoroutine(AddHandToCustomObject());
            }
        }
        
        public override void OnDestroyEvent()
        {
            // The slot is shared through HelpManager, so this acts on whichever hint is stored
            // there, including one added by another act.
            if(HelpManager.Instance.fingerSlideTip != null)
                HelpManager.Instance.fingerSlideTip.UnHandle();
        }

        private IEnumerator AddHandToCustomObject()
        {
            yield return new WaitForSeconds(0.1f);

            // Only one hint at a time: if the slot is already taken, this act shows nothing.
            if (HelpManager.Instance.fingerSlideTip != null) { 
                yield break;
            }

                Vector3 startPos = handParams.FromPosition;
                Vector3 endPos = handParams.ToPosition;

                HelpManager.Instance.fingerSlideTip = parameters.Target.AddComponent<FingerSlideTipController>();
                // UI variant: uses the UI finger asset, unit scale and true for the last flag,
                // with positions copied as given.
                HelpManager.Instance.fingerSlideTip.Initialize(parameters.Target, TutorialResourcesManager.instance.uiTutorialFinger,
                                                               new Vector3(startPos.x, startPos.y, startPos.z),
                                                               new Vector3(endPos.x, endPos.y, endPos.z),
                                                               new Vector3(1, 1, 1), new Vector3(0.5f, 0.5f, 1),
                                                               handParams.Time, true);
                HelpManager.Instance.fingerSlideTip.Handle(null, 0);
        }

        private IEnumerator AddHandToScene()
        {
            yield return new WaitForSeconds(0.1f);

            if (HelpManager.Instance.fingerSlideTip != null)
            {
                yield break;
            }

                Vector3 startCamPos = handParams.FromPosition;
                Vector3 endCamPos = handParams.ToPosition;

                // TransformPoint maps camera-local points to world space; e.g. with the UI camera
                // at world (10,0,0), unrotated and unscaled, a FromPosition of (1,2,0) becomes
                // (11,2,0).
                Vector3 startPos = UICamera.mainCamera.transform.TransformPoint(startCamPos);
                Vector3 endPos = UICamera.mainCamera.transform.TransformPoint(endCamPos);

                HelpManager.Instance.fingerSlideTip = parameters.Target.AddComponent<FingerSlideTipController>();
                // Differs from the custom-object case in the finger asset, 0.8 scale and false for
                // the last flag.
                HelpManager.Instance.fingerSlideTip.Initialize(parameters.Target, TutorialResourcesManager.instance.tutorialFinger,
                                                               new Vector3(startPos.x, startPos.y, startPos.z),
                                                               new Vector3(endPos.x, endPos.y, endPos.z),
                                                               new Vector3(0.8f, 0.8f, 1), new Vector3(0.5f, 0.5f, 1),
                                                               handParams.Time, false);
                HelpManager.Instance.fingerSlideTip.Handle(null, 0);
        }
    }
}
