/*
 * Points at a world object with a bobbing arrow sprite. Execute places a new arrow above the
 * target's sprite and detaches it so it stays at that world point. It then fades the arrow in over
 * 0.2 s and starts a looping iTween punch. A coroutine signals the sequence after
 * MarkParameters.Time. The arrow stays until OnDestroyEvent, which OnDisable also calls, stops its
 * tween and destroys it.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScripts.NewCutScene.Mark
{
    public class MarkAct : BaseAct  
    {
        private GameObject instantiateArrow;

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);

            if (this.parameters.Target == null) { Complete(); return; }
            checkParalelComplete();

            float addingValue;
            SpriteRenderer spriteRenderer = parameters.Target.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                // The arrow sits 0.5 units above the top of the sprite's local bounds; with no
                // SpriteRenderer the base height is 0.
                addingValue = spriteRenderer.sprite.bounds.max.y + 0.5f;
            }
            else
            {
                addingValue = 0;
            }

            instantiateArrow = new GameObject();
            instantiateArrow.name = "Arrow";
            SpriteRenderer sr = instantiateArrow.AddComponent<SpriteRenderer>();
            sr.material = MaterialManager.instance.fallingSpriteMaterial;
            sr.sortingLayerName = "OverCloud";
            sr.sortingOrder = 33000;
            sr.sprite = TutorialResourcesManager.instance.arrowSprite;
            sr.color = Colors.HexToColor("0xFFFFFF00");

            // Half the texture height, scaled by 0.01; e.g. a 128-pixel-tall arrow adds 0.64.
            float heightOffset = sr.sprite.textureRect.height / 2 * 0.01f;

            // Parenting first lets localPosition be given in the target's space; clearing the
            // parent afterwards keeps the world position, so the arrow does not follow the target
            // when it moves.
            instantiateArrow.transform.parent = parameters.Target.transform;
            instantiateArrow.transform.eulerAngles = new Vector3(-20, 0f, 0f);
            instantiateArrow.transform.localPosition = new Vector3(0, addingValue + heightOffset, 0f);
            instantiateArrow.transform.parent = null;
            TweenAlpha alpha = instantiateArrow.AddComponent<TweenAlpha>();
            alpha.ignoreTimeScale = false;
            alpha.from = 0;
            alpha.to = 1;
            alpha.duration = 0.2f;
            alpha.ResetToBeginning();
            alpha.PlayForward();
            
            PunchPosition();
        }

        private void PunchPosition()
        {
            Hashtable ht = new Hashtable();
            ht.Add("y", 1);
            ht.Add("looptype", iTween.LoopType.loop);
            ht.Add("time", 1.7f);
            ht.Add("oncomplete", "onPunchComplete");
            ht.Add("oncompletetarget", gameObject);
            iTween.PunchPosition(instantiateArrow, ht);

            // The coroutine is started directly, so the step's end depends only on Time, not on
            // the looping punch.
            StartCoroutine(onPunchComplete());
        }

        private IEnumerator onPunchComplete()
        {
            yield return new WaitForSeconds((parameters as MarkParameters).Time);
            checkSequenceComplete();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            OnDestroyEvent();
        }

        public override void OnDestroyEvent()
        {
            if (instantiateArrow == null) return;
            // Stopping iTween first ends the looping punch before the object is destroyed.
            iTween.Stop(instantiateArrow);
            Destroy(instantiateArrow);
        }
    }
}
