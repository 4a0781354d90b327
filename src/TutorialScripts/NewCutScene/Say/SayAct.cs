/*
 * Shows a speech bubble over a target. Execute looks up the text by SayParameters.Locale, adds a
 * UnitDialogBox to the target and asks TalkDialogManager to show it for Time. Update keeps the
 * bubble's spawn point at the target plus PivotOffset each frame. A coroutine releases the dialog
 * and signals the sequence 0.2 s after Time ends.
 */
using UnityEngine;
using System.Collections;

namespace TutorialScripts.NewCutScene.Say
{
    public class SayAct : BaseAct 
    {
        private UnitDialogBox dialogBox;
        private GameObject instantiateArrow;

        public override void Execute(BaseParameters parameters)
        {            
            base.Execute(parameters);
            if (this.parameters.Target == null) { Complete(); return; }
            checkParalelComplete();

            string text = Lang.localeDictionary[(this.parameters as SayParameters).Locale];
            
            UnitDialogBox unit = parameters.Target.AddComponent<UnitDialogBox>();
            unit.DialogPrefab = PrefabsManager.instance.dialogBox;
            dialogBox = unit;
            TalkDialogManager.Instance.ShowDialog(text, unit, (this.parameters as SayParameters).Time, (this.parameters as SayParameters).skipEnabled, false);

            StartCoroutine(onTimeComplete());
        }

        private void onWindowClose(Window wnd, bool CascadeClose)
        {
            // Only the tutorial window counts; other window closes are ignored, and the handler
            // stays attached.
            if (wnd == WindowManager.instance.GetWindow(WindowUtility.tutorialWindow)) 
            {
                Window.OnCloseWindow -= onWindowClose;
                
                TalkDialogManager.Instance.release(dialogBox);

                checkSequenceComplete();
            }
        }

        private IEnumerator onTimeComplete()
        {
            // E.g. the default Time of 3 signals after 3.2 s.
            yield return new WaitForSeconds((parameters as SayParameters).Time + 0.2f);
            
            TalkDialogManager.Instance.release(dialogBox);
            Destroy(gameObject.GetComponent<UnitDialogBox>());
            
            checkSequenceComplete();
        }

        /// <summary>
        /// Runs each frame while dialogBox is set, so the bubble follows a moving target.
        /// </summary>
        public void Update()
        {
            if (dialogBox != null)
            {
                dialogBox.DialogSpawn = parameters.Target.transform.position + (parameters as SayParameters).PivotOffset;                
            }
        }

        public override void OnDestroyEvent()
        {
        }
    }
}
