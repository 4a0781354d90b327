/*
 * Cut-scene step that plays a named state on the Target's Animator and calls checkSequenceComplete
 * once the state has run through. Execute stores the parameters itself instead of calling
 * base.Execute. It completes at once for a null Target and throws when Target has no Animator.
 */
namespace TutorialScripts.NewCutScene.UseAnimation
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class UseAnimationAct : BaseAct
    {
        Animator targetAnimator;

        public UseAnimationAct() : base()
        {

        }

        public override void Execute(BaseParameters parameters)
        {
            this.parameters = parameters;

            if (parameters.Target == null)
            {
                Complete();
                return;
            }

            checkParalelComplete();

            targetAnimator = parameters.Target.GetComponent<Animator>();
            if (targetAnimator == null)
            {
                throw new Exception("Данный объект не анимируемый");
            }

            targetAnimator.Play(((UseAnimationParameters)this.parameters).AnimationName);
            StartCoroutine(CheckAnimationComplete());
        }

        public override void OnDestroyEvent()
        {
        }

        IEnumerator CheckAnimationComplete()
        {
            // Lets Play take effect before the state info is read.
            yield return new WaitForEndOfFrame();
            // Polls layer 0 each frame and exits once normalizedTime reaches 1, the end of the
            // first pass, or a transition starts. At 0.5 it keeps waiting.
            while (targetAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f && !targetAnimator.IsInTransition(0))
            {
                yield return null;
            }

            checkSequenceComplete();
        }
    }
}
