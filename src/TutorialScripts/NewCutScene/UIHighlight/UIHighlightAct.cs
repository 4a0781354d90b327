/*
 * Cut-scene step that puts a pulsing glow outline behind a UI element. customHighlight looks for
 * an object named parameters.Name. It searches InterfaceManager group objects when no window is
 * queued, otherwise the Transforms under this act, and falls back to Target. HighLight clones the
 * first UISprite under the match into a larger "GlowBttn" sprite parented to Target.
 * MakeItemOutline then pulses it and re-triggers itself every 0.3 seconds through
 * onCompleteCallback. OnDisable and OnDestroyEvent destroy the outline object.
 */
namespace TutorialScripts.NewCutScene.UIHighlight
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class UIHighlightAct : BaseAct
    {
        public UISprite outlineSprite;
        
        TweenScale tweenScale;
        GameObject newOutlineGO;
        
        public UIHighlightAct() : base()
        {

        }

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);
            if (parameters.Target == null)
            {
                Complete();
                return;
            }

            checkParalelComplete();

            customHighlight();
        }

        void customHighlight()
        {
            // With no Name, nothing is highlighted, not even Target.
            if (String.IsNullOrEmpty(parameters.Name))
            {
                return;
            }

            List<WindowQueueObject> openedWindowQueue = WindowManager.instance.WindowsQueue;

            bool windowOpened = (openedWindowQueue.Count > 0);

            if (!windowOpened)
            {
                foreach (KeyValuePair<Group, bool> currentEntries in InterfaceManager.instance.groups)
                {
                    foreach (GameObject currentGameObject in currentEntries.Key.objects)
                    {
                        if (currentGameObject != null && currentGameObject.name == parameters.Name)
                        {
                            HighLight(currentGameObject.transform);
                            return;
                        }
                    }
                }
            }
            else
            {
                foreach (WindowQueueObject openedWindow in openedWindowQueue)
                {
                    // Searches this act's own hierarchy, itself included, active objects only.
                    Transform[] objectTransform = transform.GetComponentsInChildren<Transform>();
                    foreach (Transform te in objectTransform)
                    {
                        if (te.name == parameters.Name)
                        {
                            HighLight(te);
                            return;
                        }
                    }
                }
            }
            
            HighLight(parameters.Target.transform);
        }

        void HighLight(Transform child)
        {
            // Only the first active UISprite is copied. With none, outlineSprite may be null, and
            // the exception MakeItemOutline then throws is caught below and logged.
            UISprite targetSprite = child.GetComponentInChildren<UISprite>();
            if (targetSprite != null)
            {
                newOutlineGO = new GameObject();
                // Parenting beside the source sprite first lets the copied local scale and
                // position match it. The later reparent to Target keeps the world position.
                newOutlineGO.transform.parent = targetSprite.transform.parent;
                newOutlineGO.transform.position = targetSprite.transform.position;
                outlineSprite = newOutlineGO.AddComponent<UISprite>();
                outlineSprite.type = targetSprite.type;
                outlineSprite.atlas = targetSprite.atlas;
                outlineSprite.spriteName = "GlowBttn";
                // The outline is 30 pixels larger each way, so a 100x40 sprite gets a 130x70
                // outline.
                outlineSprite.SetDimensions((int) targetSprite.localSize.x + 30, (int)targetSprite.localSize.y + 30);
                newOutlineGO.transform.localScale = targetSprite.transform.localScale;
                newOutlineGO.transform.localPosition = targetSprite.transform.localPosition;
                // One depth lower, so the outline draws behind the sprite.
                outlineSprite.depth = targetSprite.depth-1;
                newOutlineGO.transform.parent = parameters.Target.transform;
            }
            
            try
            {
                MakeItemOutline();
            }
            catch
            {
                Debug.LogWarning("[UIHighlightAct] MakeItemOutline missed");
            }
        }

        public void MakeItemOutline()
        {
            // The tweener is created and configured once; later calls only restart it.
            if (tweenScale == null)
            {
                tweenScale = outlineSprite.gameObject.AddComponent<TweenScale>();
                tweenScale.style = UITweener.Style.PingPong;
                outlineSprite.color = Colors.HexToColor("DCFB94FF");
                tweenScale.from = new Vector3(1,1,1);
                tweenScale.to = new Vector3(1.09f, 1.19f, 1.09f);
                tweenScale.duration = 0.25f;
            }
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
            // Each call queues another call 0.3 seconds later, slightly longer than the 0.25
            // second pulse, so the glow keeps pulsing while this coroutine chain runs.
            StartCoroutine(onCompleteCallback());
        }

        public IEnumerator onCompleteCallback()
        {
            yield return new WaitForSeconds(0.3f);
            MakeItemOutline();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            OnDestroyEvent();
        }

        public override void OnDestroyEvent()
        {
            // outlineSprite is cleared only when the outline object existed.
            if (newOutlineGO != null)
            {
                Destroy(newOutlineGO);
                outlineSprite = null;
            }
        }
    }
}
