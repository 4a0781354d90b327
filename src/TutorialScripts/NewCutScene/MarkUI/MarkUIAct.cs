/*
 * Points at an NGUI element with an arrow. Execute adds the arrow prefab as a child of the target
 * and applies the MarkUIParameters position, scale and z rotation. It then starts the arrow's
 * punch animation and a coroutine that signals the sequence after Time. The arrow is destroyed in
 * OnDestroyEvent, which OnDisable also calls.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScripts.NewCutScene.MarkUI
{
    public class MarkUIAct : BaseAct  
    {
        private GameObject instantiateArrow;

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);

            if (this.parameters.Target == null) { Complete(); return; }
            checkParalelComplete();

            if (parameters.Target != null)
            {
                instantiateArrow = NGUITools.AddChild(parameters.Target, TutorialResourcesManager.instance.uiArrow);
                // Position is local to the target; only x and y are used, and z is 0.
                instantiateArrow.transform.localPosition = new Vector3((parameters as MarkUIParameters).Position.x, (parameters as MarkUIParameters).Position.y, 0f);
                instantiateArrow.transform.localScale = new Vector3((parameters as MarkUIParameters).Scale, (parameters as MarkUIParameters).Scale);
                // eulerAngles is world space, so Rotation is applied regardless of the parents'
                // rotation.
                instantiateArrow.transform.eulerAngles = new Vector3(0, 0, (parameters as MarkUIParameters).Rotation);
                PunchPosition();
            }
        }
        private void PunchPosition()
        {
            TutorialUIArrow uiArrow = instantiateArrow.GetComponent<TutorialUIArrow>();
            // The punch period is 1.7 s; the step's end is timed separately by the coroutine
            // below.
            uiArrow.Punch(gameObject, "onPunchComplete", 1.7f);
            StartCoroutine(onPunchComplete());

        }

        private IEnumerator onPunchComplete()
        {
            yield return new WaitForSeconds((parameters as MarkUIParameters).Time);
            checkSequenceComplete();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            OnDestroyEvent();
        }

        public override void OnDestroyEvent()
        {
            if (instantiateArrow == null) { return; }
            iTween.Stop(instantiateArrow);
            Destroy(instantiateArrow);
        }
    }
}
