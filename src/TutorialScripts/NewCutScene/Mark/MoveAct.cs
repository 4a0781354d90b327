/*
 * Moves a unit to MoveParameters.Destination on its current island through its Replace component,
 * then signals the sequence at once. A target with no Replace under it stays where it is, and the
 * step still signals.
 */
using UnityEngine;

namespace TutorialScripts.NewCutScene.Mark
{
    public class MoveAct : BaseAct  
    {
        private GameObject instantiateArrow;

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);

            if (this.parameters.Target == null) { Complete(); return; }
            checkParalelComplete();

            Replace replace = parameters.Target.GetComponentInChildren<Replace>();
            if (replace != null)
            {
                replace.SetToPosition((parameters as Move.MoveParameters).Destination, replace.unitIsland);
            }

            checkSequenceComplete();
        }

        public override void OnDestroyEvent()
        {
        }
    }
}
