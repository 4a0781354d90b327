/*
 * Waits for the player to click a tutorial target. With an empty WinType, each collider on an
 * active object under the target gets a TutorialUnit hooked to OnMouseUpUnit. Otherwise, one child
 * of the named window, found by the Name path, gets a TutorialUnit hooked to OnNGUIClick. A click
 * leads to OnClick, which removes the units and signals the sequence; Update also calls it once
 * the target is gone or inactive. With WinBlock, the window's other colliders are disabled until
 * OnDestroyEvent enables them again.
 */
using UnityEngine;
using TutorialScripts.NewCutScene;
using System.Collections.Generic;

namespace TutorialScripts.NewCutScene.SceneClick
{
    public class SceneClickAct : BaseAct 
    {
        private List<TutorialUnit> tutorialUnits;

        /// <summary>
        /// Colliders gathered by BlockWindow, kept so the same set can be enabled again.
        /// </summary>
        Collider[] blockColliders;

        SceneClickParameters sceneClickParams;

        /// <summary>
        /// Kept so OnDestroyEvent can unblock the same window.
        /// </summary>
        string winType;

        public override void Execute(BaseParameters parameters)
        {            
            base.Execute(parameters);
            if (this.parameters.Target == null) { Complete(); return; }

            sceneClickParams = this.parameters as SceneClickParameters;

            winType = sceneClickParams.WinType;

            tutorialUnits = new List<TutorialUnit>();
            checkParalelComplete();

            if (string.IsNullOrEmpty(sceneClickParams.WinType))
            {
                CustomSceneClick();
            }
            else
            {
                SceneClickWindowItem(sceneClickParams.WinType, sceneClickParams.Name);
            }

            // Runs after the units are created, so they are in the list of colliders left enabled.
            if (sceneClickParams.WinBlock)
            {
                BlockWindow(winType, block: true, targetsToNotBlock: this.tutorialUnits);
            }
        }

        private void BlockWindow(string winType, bool block, List<TutorialUnit> targetsToNotBlock = null)
        {
            // An empty winType means there is no window to block or unblock, so scene-target
            // clicks never block anything.
            if (string.IsNullOrEmpty(winType))
            {
                return;
            }

            if (block)
            {
                var windowGameObject = WindowManager.instance.GetWindow(winType);
                blockColliders = windowGameObject.GetComponentsInChildren<Collider>();
                foreach(var collider in blockColliders)
                {
                    // E.g. a window with three colliders, one of them on the tutorial item, ends
                    // with two disabled and the item still clickable.
                    if (!targetsToNotBlock.Exists(target => target.gameObject == collider.gameObject))
                    {
                        collider.enabled = false;
                    }
                }
            }
            else
            {
                if (blockColliders != null)
                {
                    // Re-enables each stored collider, whatever its state before blocking.
                    foreach (var collider in blockColliders)
                    {
                        collider.enabled = true;
                    }
                }
            }
        }

        private void SceneClickWindowItem(string windowName, string itemName)
        {
            var windowGameObject = WindowManager.instance.GetWindow(windowName);
            var itemTransform = windowGameObject.gameObject.transform.FindChildByPath(itemName);
            var item = itemTransform.gameObject.AddComponent<TutorialUnit>();
            tutorialUnits.Add(item);

            item.OnNGUIClick += OnClick;
            // SendMessage invokes a method named OnClick on each component of the item's
            // GameObject.
            item.SendMessage("OnClick");
        }

        public void CustomSceneClick()
        {
            var wndColliders = sceneClickParams.Target.GetComponentsInChildren<Collider>();
            foreach(var coll in wndColliders) 
            {
                var item = coll.gameObject.AddComponent<TutorialUnit>();
                tutorialUnits.Add(item);

                item.OnMouseUpUnit += OnClick;
                // Each unit is passed to TutorialRaycastThrow right after it is hooked up.
                TutorialRaycastThrow.Instance.InvokeClick(item);
            }
        }

        public void Update()
        {
            if (tutorialUnits != null)
            {
                // Unity's null check on the target also covers destroyed objects; a missing or
                // hidden target finishes the step as if it were clicked.
                if (!parameters.Target || !parameters.Target.activeSelf)
                {
                    OnClick();
                }
            }
        }

        private void OnClick()
        {
            foreach (var item in tutorialUnits)
            {
                item.OnMouseUpUnit -= OnClick;
                Destroy(item);
            }
            // The null list marks the step as done, so Update does not call OnClick again.
            tutorialUnits = null;
            
            checkSequenceComplete();
        }

        public override void OnDisable()
        {
            base.OnDisable();

            // Unhooks and destroys the units when the act is disabled before a click.
            if (tutorialUnits != null)
            {
                foreach (var item in tutorialUnits)
                {
                    item.OnMouseUpUnit -= OnClick;
                    if (item != null)
                    {
                        Destroy(item);
                    }
                }
            }
            tutorialUnits = null;
        }

        public override void OnDestroyEvent()
        {
            // Unblocks first, then removes any units still present.
            BlockWindow(winType, block: false);
            if (tutorialUnits != null)
            {
                foreach (var item in tutorialUnits)
                {
                    Destroy(item);
                }
            }
        }
    }
}
