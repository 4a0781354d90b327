/*
 * Switches the interface to the configured state and lock mode for a tutorial step, then runs the
 * sequence check 0.2 seconds later from a coroutine. Without a target, it completes immediately.
 */
using System.Collections;
using UnityEngine;

namespace TutorialScripts.NewCutScene.ChangeInterfaceState
{
    public class ChangeInterfaceStateAct : BaseAct
    {
        private GameObject instantiateArrow;
        private Camera mainCamera;

        private ChangeInterfaceStateParameters changeInterfaceParameters;

        public override void Execute(BaseParameters parameters)
        {
            mainCamera = Camera.main;

            base.Execute(parameters);

            if (parameters.Target == null)
            {
                Complete();
                return;
            }

            // The cast throws unless parameters is ChangeInterfaceStateParameters.
            changeInterfaceParameters = (ChangeInterfaceStateParameters)parameters;

            checkParalelComplete();

           InterfaceManager.instance.SwitchInterface(changeInterfaceParameters.State, changeInterfaceParameters.LockMode, false);
            
           // Started by name, so the string must match the coroutine method's name, and
           // StopCoroutine with that name can stop it.
           StartCoroutine("onIterfaceHideComplete");

        }

        public override void OnDestroyEvent()
        {
            
        }

        IEnumerator onIterfaceHideComplete()
        {
            yield return new WaitForSeconds(0.2f);
            checkSequenceComplete();
        }
    }
}
