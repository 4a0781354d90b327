/*
 * Tutorial act that ends when the player clicks a target. For a window click, it polls for the
 * window named by WinType and hooks a TutorialUnit onto that window's child at path Name.
 * Otherwise it hooks a TutorialUnit onto every collider under Target, and it may poll for an
 * object named targetBlock and disable that object's colliders. The first click, or Target going
 * missing or inactive, removes the units and runs the sequence check. If blocking is on, cleanup
 * re-enables the blocked object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace TutorialScripts.NewCutScene.Click
{
    public class ClickAct : BaseAct
    {
        /// <summary>
        /// A lookup runs at once, then every 0.25 seconds for at most 3 seconds.
        /// </summary>
        private const float stepWaitTargetTime = 0.25f;
        private const float maxWaitTargetTime = 3.0f;
        
        private List<TutorialUnit> tutorialUnits;
        private ClickParameters clickParams;

        private GameObject _blockTarget;
        /// <summary>
        /// Decides whether cleanup unlocks _blockTarget. It is set from targetBlock for object
        /// clicks and from WinBlock once a window item is hooked.
        /// </summary>
        private bool _needTargetBlock;

        public delegate GameObject FindFunction(string TargetName);

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);

            if (parameters.Target == null)
            {
                Complete();
                return;
			}

            clickParams = (ClickParameters)this.parameters;
            tutorialUnits = new List<TutorialUnit>();
            
            checkParalelComplete();

            // A non-empty WinType selects the window branch. Target is still required above,
            // because Update watches it.
            var isWindow = !string.IsNullOrEmpty(clickParams.WinType);

            //Клик по окну
            if (isWindow)
            {
                StartCoroutine(FindObject_Coro(FindWindowByName, clickParams.WinType, ClickWindowItem));
            }
            else
            {
                //Клик по объекту

                _needTargetBlock = !string.IsNullOrEmpty(clickParams.targetBlock);

                if (_needTargetBlock)
                {
                    StartCoroutine(FindObject_Coro(FindObjectByName, clickParams.targetBlock, LockTarget));
                }

                // The collider units are hooked at once, while the blocking search may still be
                // polling; LockTarget re-enables their colliders when it runs.
                CustomClick(parameters.Target);
            }

           
            
           
        }

        private void ClickWindowItem(GameObject windowObject)
        {
            string itemName = clickParams.Name;
            
            if (_needTargetBlock)
            {
                LockTarget(windowObject);
            }

            // A window that is not found in time counts as a click, so the act still reaches its
            // sequence check.
            if (windowObject == null)
            {
                OnClick();
                return;
            }

            var itemTransform = windowObject.gameObject.transform.FindChildByPath(itemName);
            var newTtorialUnit = itemTransform.gameObject.AddComponent<TutorialUnit>();
            newTtorialUnit.OnNGUIClick += OnClick;
            tutorialUnits.Add(newTtorialUnit);

            _needTargetBlock = clickParams.WinBlock;

            // Re-enables the hooked colliders in case blocking disabled them.
            UnlockCollidersInTutorialUnits(tutorialUnits); // Разблокируем для удобства

        }
        
        public void CustomClick(GameObject target)
        {
            var colliders = target.GetComponentsInChildren<Collider>();

            foreach (var collider in colliders)
            {
                // Each unit sits on a collider's object, so the unlock below finds a Collider on
                // it.
                var newTtorialUnit = collider.gameObject.AddComponent<TutorialUnit>();
                newTtorialUnit.OnMouseUpUnit += OnClick;
                tutorialUnits.Add(newTtorialUnit);
            }

            UnlockCollidersInTutorialUnits(tutorialUnits);
        }

        private void LockTarget(GameObject targetObject)
        {
            _blockTarget = targetObject;
            // Disabling the blocked object's colliders also disables any hooked ones under it, so
            // those are re-enabled right after.
            SetLockTargetWithChildren(targetObject,true);
            UnlockCollidersInTutorialUnits(tutorialUnits);
        }

        private void UnlockTarget(GameObject targetObject)
        {
            SetLockTargetWithChildren(targetObject,false);
        }

        void SetLockTargetWithChildren(GameObject targetObject, bool Lock)
        {
            if (targetObject == null)
            {
                return;
            }

            // Only active children are walked here.
            Collider[] targetColliders = targetObject.GetComponentsInChildren<Collider>();
            UIDragScrollView[] targetUIDrags = targetObject.GetComponentsInChildren<UIDragScrollView>();

            
            foreach (var collider in targetColliders)
            {
                collider.enabled = !Lock;
            }

            foreach (UIDragScrollView UIDrag in targetUIDrags)
            {
                UIDrag.enabled = !Lock;
            }   

        }

        void UnlockCollidersInTutorialUnits(List<TutorialUnit> tutorialUnits)
        {
            if(tutorialUnits == null) return;

            foreach (var tutorialUnit in tutorialUnits)
            {
                var collider = tutorialUnit.GetComponent<Collider>();
                collider.enabled = true;
            }

        }

        public void Update()
        {
            if (tutorialUnits != null)
            {
                // A destroyed or deactivated Target counts as clicked. OnClick sets tutorialUnits
                // to null, which stops this from firing again.
                if (!parameters.Target || !parameters.Target.activeSelf)
                {
                    OnClick();
                }
            }
        }

        void OnClick()
        {
        
            // Only the TutorialUnit components are destroyed; their objects remain.
            foreach (var item in tutorialUnits)
            {
                item.OnMouseUpUnit -= OnClick;
                Destroy(item);
            }

            tutorialUnits = null;
            checkSequenceComplete();
        }

        public override void OnDisable()
        {
            base.OnDisable();

            // Unlocks only when blocking applies; SetLockTargetWithChildren ignores a null
            // _blockTarget.
            if (_needTargetBlock)
                UnlockTarget(_blockTarget);

            if (tutorialUnits != null)
            {
                foreach (var item in tutorialUnits)
                {
                    item.OnMouseUpUnit -= OnClick;
                    if (item != null)
                        Destroy(item);
                }
            }

            tutorialUnits = null;

        }

        public override void OnDestroyEvent()
        {
            if (_needTargetBlock)
                UnlockTarget(_blockTarget);

            if (tutorialUnits != null)
            {
                foreach (var item in tutorialUnits)
                {
                    Destroy(item);
                }
            }
        }

        public IEnumerator FindObject_Coro(FindFunction findFunction, string targetName, Action<GameObject> onSuccess)
        {
            var waitForSeconds = new WaitForSeconds(stepWaitTargetTime);

            var waitTime = 0f;

            var _findTarget = findFunction(targetName);
            // For example, lookups run at 0, 0.25 and so on up to 3.0 seconds, 13 in all. After
            // the 3.0 try, the loop stops even if nothing was found.
            while(_findTarget == null)
            {
                yield return waitForSeconds;
                waitTime += stepWaitTargetTime;
                _findTarget = findFunction(targetName);

                if (waitTime >= maxWaitTargetTime) break;
            }

            // Runs even with null, so every success handler must accept a missing object.
            onSuccess(_findTarget);
        }

        GameObject FindObjectByName(string name)
        {
            GameObject foundObj = null;

            foundObj = GameObject.Find(name);

            return foundObj;
        }

        GameObject FindWindowByName(string name)
        {
            GameObject window = null;

            var foundWindow = WindowManager.instance.GetWindowInstance(name);

            if (foundWindow != null)
            {
                window = foundWindow.gameObject;
            }

            return window;
        }
    }
}
