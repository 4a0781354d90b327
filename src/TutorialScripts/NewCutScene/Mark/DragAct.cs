/*
 * Runs a drag-and-drop tutorial step in which the player must drag one object onto the step's
 * target. Execute finds the needed objects with timed retries, then puts a TutorialHit on the
 * target and a TutorialUnit on the dragged object. A mouse-down on the unit marks the drag as
 * active. A hit on the target completes the step; a release without a hit relocks the blocked
 * object and, after the quest delay, may rewind the cutscene and removes this act. Optional
 * locking disables colliders and scroll views under a chosen object while the step runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace TutorialScripts.NewCutScene.Mark
{

    public class DragAct : BaseAct
    {
        /// <summary>
        /// Same retry interval and limit as the controller: lookups retry every 0.25 s for up to 3
        /// s.
        /// </summary>
        const float stepWaitTargetTime = 0.25f;
        const float maxWaitTargetTime = 3.0f;

        private TutorialUnit unit;
        private TutorialHit targetHit;

        private DragParameters dragParams;

        /// <summary>
        /// Set once the drop succeeded or the quest completed; it suppresses release handling and
        /// the pending rewind.
        /// </summary>
        private bool _pointWasAchieved;
        private bool _isMoving;

        /// <summary>
        /// The pending Rewind coroutine, kept so that quest completion can stop it.
        /// </summary>
        private Coroutine _rewindCoro;
        /// <summary>
        /// The object whose colliders are locked; _needTargetBlock says whether cleanup must unlock
        /// it.
        /// </summary>
        private GameObject _blockTarget;
        private bool _needTargetBlock;
        public delegate GameObject FindFunction(string TargetName);

        public DragAct()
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

            dragParams = (DragParameters) parameters;

            checkParalelComplete();
            // A non-empty WinType selects window mode, where the dragged item is found inside an
            // open window; otherwise both objects are found by scene name.
            bool NeedHitWindow = !string.IsNullOrEmpty(dragParams.WinType);
            if(NeedHitWindow)
            {
                StartCoroutine(FindObject_Coro(FindWindowByName, dragParams.WinType, DragWindowItem));            
            }
            else
            {

                _needTargetBlock = !string.IsNullOrEmpty(dragParams.targetBlock);
                if(_needTargetBlock)
                    StartCoroutine(FindObject_Coro(FindObjectByName, dragParams.targetBlock, LockTarget));
                StartCoroutine(FindObject_Coro(FindObjectByName, dragParams.fromTargetName, CustomDrag));           
            }
        }

        /// <summary>
        /// In window mode the locked object is the window itself. Its colliders are disabled first
        /// and the dragged child's collider is re-enabled afterwards; in the reverse order the item
        /// could not be grabbed.
        /// </summary>
        private void DragWindowItem(GameObject windowObject)
        {
            string targetName = dragParams.fromTargetName;
            _needTargetBlock = dragParams.WinBlock;

            if (_needTargetBlock)
                LockTarget(windowObject);

            targetHit = dragParams.Target.AddComponent<TutorialHit>();
            targetHit.OnColliderHit += OnTutorialHit;

            // fromTargetName is a child path inside the window, not a scene-wide name.
            Transform targetChild = windowObject.transform.FindChildByPath(targetName);
            unit = targetChild.gameObject.AddComponent<TutorialUnit>();
            unit.OnMouseDownUnit += OnMouseDownHandler;
            UnlockCollidersInTutorialUnits(new List<TutorialUnit> { unit });
        }
        
        private void CustomDrag(GameObject item)
        {
            targetHit = dragParams.Target.AddComponent<TutorialHit>();
            targetHit.OnColliderHit += OnTutorialHit;

            unit = item.AddComponent<TutorialUnit>();
            unit.OnMouseDownUnit += OnMouseDownHandler;
            UnlockCollidersInTutorialUnits(new List<TutorialUnit> { unit });
        }


    void LockTarget(GameObject targetObject)
    {
            _blockTarget = targetObject;
            SetLockTargetWithChildren(targetObject, true);
    }

    void UnlockTarget(GameObject targetObject)
    {
            SetLockTargetWithChildren(targetObject, false);
    }

        /// <summary>
        /// Lock disables, and unlock enables, every Collider and UIDragScrollView under
        /// targetObject; by default GetComponentsInChildren skips inactive children.
        /// </summary>
        private void SetLockTargetWithChildren(GameObject targetObject, bool Lock)
        {
            if (targetObject == null)
                return;

            Collider[] unitColliders = targetObject.GetComponentsInChildren<Collider>();
            UIDragScrollView[] dragScroviews = targetObject.GetComponentsInChildren<UIDragScrollView>();
            foreach (var collider in unitColliders)
            {
                collider.enabled = !Lock;
            }

            foreach (var view in dragScroviews)
            {
                view.enabled = !Lock;
            }
        }

    /// <summary>
    /// Each unit must carry a Collider on its own GameObject.
    /// </summary>
    void UnlockCollidersInTutorialUnits(List<TutorialUnit> tutorialUnits)
    {
        if (tutorialUnits == null)
            return;
            foreach (var unit in tutorialUnits)
            {
                Collider unitCollider = unit.GetComponent<Collider>();
                unitCollider.enabled = true;
            }
    }    

        /// <summary>
        /// A release counts only while a drag is active and before the drop has succeeded.
        /// </summary>
        private void Update()
        {
            if (_isMoving)
                if (!_pointWasAchieved)
                    if (InputController.GetUp)
                    {
                        OnMouseUpHandeler();
                    }
        }

        private  void OnMouseDownHandler()
        {
            _isMoving = true;
        }

        /// <summary>
        /// Releasing without reaching the target relocks the blocked object and starts the delayed
        /// rewind.
        /// </summary>
        private void OnMouseUpHandeler()
        {
            TutorialRaycastThrow.OnMouseUp -= OnMouseUpHandeler;
            _isMoving = false;
            if (!_pointWasAchieved)
            {
                LockTarget(_blockTarget);
                _rewindCoro = StartCoroutine(Rewind());
            }
        }

        /// <summary>
        /// An empty fromColliderName accepts any collider that hits the target; otherwise only a
        /// collider with exactly that name completes the drag.
        /// </summary>
        private void OnTutorialHit(Collider other)
        {
            if(string.IsNullOrEmpty(dragParams.fromColliderName))             
            {
                CompleteDrag();
            }
            else if(other.name == dragParams.fromColliderName)
            {
                CompleteDrag();
            }
        }
        
        /// <summary>
        /// Waits the quest's completion delay so a late success can still cancel the rewind. With
        /// the default rewindNum of 3, the controller goes back two steps, for example from step 7
        /// to step 5. The act then removes itself.
        /// </summary>
        public IEnumerator Rewind()
        {
            yield return new WaitForSeconds(QuestManager.instance.currentQuestCompleteDelay);
            if (_pointWasAchieved)
                yield break;
            if (CutsceneController.CurrentScene != null && dragParams.rewind)
            {
                CutsceneController.CurrentScene.Rewind(dragParams.rewindNum);
            }

            OnDestroyEvent();
            Destroy(this);
        }

        /// <summary>
        /// Quest completion ends the drag as a success: it cancels any pending rewind and cleans up
        /// before the base handling runs.
        /// </summary>
        public override void onQuestCompletemplete(object sender, QuestEventArgs e)
        {
            if (_pointWasAchieved)
            {
                return;
            }
            if (_rewindCoro != null)
            {
                try
                {
                    StopCoroutine(_rewindCoro);
                }
                catch
                {
                    Debug.Log("crash");
                }
            }
            _pointWasAchieved = true;
            OnDestroyEvent();
            base.onQuestCompletemplete(sender, e);
        }

        /// <summary>
        /// Marks success before cleanup, so Update and Rewind ignore any later release.
        /// </summary>
        private void CompleteDrag()
        {
            _pointWasAchieved = true;
            OnDestroyEvent();
            checkSequenceComplete();
        }

        /// <summary>
        /// Disabling also unlocks and cleans up, so a disabled act leaves no locked colliders
        /// behind.
        /// </summary>
        public override void OnDisable()
        {
            if (_needTargetBlock)
                UnlockTarget(_blockTarget);
            base.OnDisable();
            OnDestroyEvent();
        }

        /// <summary>
        /// Reached from completion, quest completion, disable and rewind, so it can run more than
        /// once for one drag.
        /// </summary>
        public override void OnDestroyEvent()
        {
            if (_needTargetBlock)
                UnlockTarget(_blockTarget);
            if (unit != null)
            {
                unit.OnMouseDownUnit -= OnMouseDownHandler;
                unit.OnMouseUpUnit -= OnMouseUpHandeler;
            }
            
            Destroy(unit);
            Destroy(targetHit);
        }

        /// <summary>
        /// Calls findFunction at once, then every 0.25 s until it returns an object or 3 s pass.
        /// onSuccess runs in both cases and receives null after a timeout.
        /// </summary>
        public IEnumerator FindObject_Coro(FindFunction findFunction, string targetName, Action<GameObject> onSuccess)
        {
            var waitForSeconds = new WaitForSeconds(stepWaitTargetTime);
            float waitTime = 0f;
            GameObject _findTarget = findFunction(targetName);
            while (_findTarget == null)
            {
                yield return waitForSeconds;
                waitTime += stepWaitTargetTime;
                _findTarget = findFunction(targetName);
                if (waitTime >= maxWaitTargetTime)
                {
                    break;
                }
            }
            onSuccess(_findTarget);            
        }

        /// <summary>
        /// GameObject.Find matches only active objects.
        /// </summary>
        private GameObject FindObjectByName(string name)
        {
            GameObject retVal = null ;
            retVal = GameObject.Find(name);;
            return retVal;
        }

        /// <summary>
        /// Returns the GameObject of the open window instance with this name, or null when
        /// WindowManager has none.
        /// </summary>
        private GameObject FindWindowByName(string name)
        {
            GameObject retVal = null ;
            Window window = WindowManager.instance.GetWindowInstance(name);
            if (window != null)
                retVal = window.gameObject;
            return retVal;
        }
        

    }
}
