/*
 * Cut-scene step that animates its Target's alpha, local position or scale with tweener
 * components. Execute stores the parameters through base.Execute, completes at once when there is
 * no Target, calls checkParalelComplete, then starts the coroutine that matches TweenTypeName.
 * Each coroutine adds and plays a tweener for Time seconds, waits that same scaled time, destroys
 * the tweener and calls checkSequenceComplete. The parameters must be TweenParameters, since every
 * branch casts them.
 */
namespace TutorialScripts.NewCutScene.Tween
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class TweenAct : BaseAct
    {
        /// <summary>
        /// Holds the alpha tweens added by TweenAlphaTarget. Entries already destroyed compare
        /// equal to null under Unity's == and are skipped at cleanup.
        /// </summary>
        private List<TweenAlpha> alphaTweens = new List<TweenAlpha>();    

        public TweenAct() : base()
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

            switch (((TweenParameters)this.parameters).TweenTypeName)
            {
                case TweenParameters.TweenType.Alpha:
                    if (((TweenParameters)this.parameters).ToValue != float.NaN)
                    {
                        StartCoroutine(this.TweenAlphaTarget());
                    }

                    break;

                case TweenParameters.TweenType.Position:
                    // A zero ToVector3 starts no tween and goes straight to checkSequenceComplete.
                    // The Scale case below follows the same rule.
                    if (((TweenParameters)this.parameters).ToVector3 != Vector3.zero)
                    {
                        StartCoroutine(this.TweenPositionTarget());
                    }
                    else
                    {
                        checkSequenceComplete();
                    }

                    break;

                case TweenParameters.TweenType.Scale:
                    if (((TweenParameters)this.parameters).ToVector3 != Vector3.zero)
                    {
                        StartCoroutine(this.TweenScaleTarget());
                    }
                    else
                    {
                        checkSequenceComplete();
                    }

                    break;

                // NaN calls Complete rather than checkSequenceComplete, as a missing Target does.
                case TweenParameters.TweenType.NaN:
                    Complete();
                    break;

                default:
                    // Reached only by a TweenType value outside the four declared members.
                    throw new Exception("Unknown twin type");
            }
        }

        public override void OnDestroyEvent()
        {
        }

        private IEnumerator TweenAlphaTarget()
        {
            // Includes inactive children, so hidden sprites get a tween too.
            SpriteRenderer[] childrenSprite = parameters.Target.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer sprite in childrenSprite)
            {
                TweenAlpha tweenAlpha = sprite.gameObject.AddComponent<TweenAlpha>();
                tweenAlpha.ignoreTimeScale = false;
                // Every sprite starts from the alpha of the first SpriteRenderer found, not from
                // its own. With alphas 1 and 0.5, both fade from 1.
                tweenAlpha.from = parameters.Target.GetComponentInChildren<SpriteRenderer>(true).color.a;
                tweenAlpha.to = ((TweenParameters)parameters).ToValue;
                tweenAlpha.duration = ((TweenParameters)parameters).Time;
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
                // Tweeners on inactive objects do not update, so those sprites jump straight to
                // the final alpha, and their RGB is set to white.
                if (!sprite.gameObject.activeInHierarchy)
                {
                    sprite.color = new Color(1, 1, 1, tweenAlpha.to);
                }

                alphaTweens.Add(tweenAlpha);
            }

            // The wait uses scaled time, like the tween with ignoreTimeScale false, so both follow
            // Time.timeScale.
            yield return new WaitForSeconds(((TweenParameters)parameters).Time);

            foreach (TweenAlpha alpha in alphaTweens) 
            {
                if (alpha != null)
                {
                    Destroy(alpha);
                }
            }

            checkSequenceComplete();
        }

        private IEnumerator TweenPositionTarget()
        {
            TweenPosition tweenAlpha = parameters.Target.AddComponent<TweenPosition>();
            tweenAlpha.ignoreTimeScale = false;
            // Starts from the current local position; ToVector3 is a local-space destination.
            tweenAlpha.from = ((TweenParameters)parameters).Target.transform.localPosition;
            tweenAlpha.to = ((TweenParameters)parameters).ToVector3;
            tweenAlpha.duration = ((TweenParameters)parameters).Time;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
            yield return new WaitForSeconds(((TweenParameters)parameters).Time);

            if (tweenAlpha != null)
            {
                Destroy(tweenAlpha);
            }

            checkSequenceComplete();
        }

        private IEnumerator TweenScaleTarget()
        {
            TweenScale tweenAlpha = parameters.Target.AddComponent<TweenScale>();
            tweenAlpha.ignoreTimeScale = false;
            tweenAlpha.to = ((TweenParameters)parameters).ToVector3;
            tweenAlpha.duration = ((TweenParameters)parameters).Time;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();

            yield return new WaitForSeconds(((TweenParameters)parameters).Time);

            if (tweenAlpha != null)
            {
                Destroy(tweenAlpha);
            }

            checkSequenceComplete();
        }
    }
}
