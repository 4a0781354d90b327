/*
 * Fades the screen through the UIFadeController on the UIFader object using the step's Time, then
 * reports completion after that many seconds.
 */
using System.Collections;
using UnityEngine;


namespace TutorialScripts.NewCutScene.WalkTo
{
    public class FadeAct : BaseAct
    {
        public FadeAct()
        {
        }

		public override void Execute(BaseParameters parameters)
		{
			base.Execute(parameters);
			if(parameters.Target == null)
			{
                Complete();
				return;
			}
			checkParalelComplete();
            // The fader is found by the scene object name UIFader, and GameObject.Find sees only
            // active objects, so a fade step needs that object present and active.
            var faderInstance = GameObject.Find("UIFader").GetComponent<UIFadeController>();
            faderInstance.Time = (parameters as Fade.FadeParameteres).Time;
            faderInstance.Fade();
            // The coroutine is started by its method name, so renaming delayedComplete breaks the
            // step's completion.
            StartCoroutine("delayedComplete");
		}

		
		private IEnumerator delayedComplete()
		{
			// Parameters must be FadeParameteres; with the default Time of 2.5, the step completes
			// after 2.5 scaled seconds.
			yield return new WaitForSeconds((parameters as Fade.FadeParameteres).Time);
            checkSequenceComplete();
		}

		public override void OnDestroyEvent()
		{
		}
	}
}
