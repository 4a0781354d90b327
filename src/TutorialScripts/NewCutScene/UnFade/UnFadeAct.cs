/*
 * Cut-scene step that reverses the screen fade. It sets the UIFadeController on the active object
 * named "UIFader" to the configured Time and calls Unfade. It then calls checkSequenceComplete
 * after the same number of seconds. A null Target completes at once.
 */
namespace TutorialScripts.NewCutScene.UnFade
{
    using System.Collections;
    using TutorialScripts.NewCutScene;
    using UnityEngine;

    public class UnFadeAct : BaseAct
    {
        public UnFadeAct() : base()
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

            // GameObject.Find sees active objects only, so a missing fader throws here.
            UIFadeController faderController = GameObject.Find("UIFader").GetComponent<UIFadeController>();
            faderController.Time = ((UnFadeParameteres)parameters).Time;
            faderController.Unfade();

            StartCoroutine("delayedComplete");
        }

        public override void OnDestroyEvent()
        {
        }

        private IEnumerator delayedComplete()
        {
            yield return new WaitForSeconds(((UnFadeParameteres)this.parameters).Time);
            checkSequenceComplete();
        }
    }
}
