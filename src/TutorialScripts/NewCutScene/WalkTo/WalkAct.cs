/*
 * Cut-scene step that moves Target's Walk component to MoveToTile. Execute stores the parameters
 * itself, completes at once for a null Target, throws when Walk is missing, and stops any current
 * walk. Teleport true asks HeroWalkTo; otherwise WalkToCustom is asked, with the face and back
 * triggers. When the walk can start, FinishWalk waits on Walk.FinishWalk; when it cannot, the unit
 * is teleported and FinishWalk runs immediately. FinishWalk unsubscribes, applies FinishDir and
 * calls checkSequenceComplete.
 */
namespace TutorialScripts.NewCutScene.WalkTo
{
    using System;
    using UnityEngine;

    public class WalkAct : BaseAct
    {
        Walk targetsWalk;

        public WalkAct() : base()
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

            if (parameters.Target.GetComponent<Walk>() == null)
            {
                throw new Exception("Данный объект не умеет ходить");
            }

            targetsWalk = parameters.Target.GetComponent<Walk>();
            targetsWalk.StopWalk();

            ////нужна телепортация
            if (((WalkParameteres)this.parameters).Teleport)
            {
                // Teleport true still tries a walk first; teleporting happens only when HeroWalkTo
                // returns false.
                bool canWalk = false;
                canWalk = targetsWalk.HeroWalkTo(((WalkParameteres)this.parameters).MoveToTile);
                if (canWalk)
                {
                    // Removing before adding keeps a single subscription if Execute runs again
                    // before the walk ends.
                    targetsWalk.FinishWalk -= FinishWalk;
                    targetsWalk.FinishWalk += FinishWalk;
                }
                else
                {
                    targetsWalk.TeleportUnit(((WalkParameteres)this.parameters).MoveToTile);
                    FinishWalk();
                }
            }
            else
            {
                bool canWalk = false;
                canWalk = targetsWalk.WalkToCustom(((WalkParameteres)this.parameters).MoveToTile, ((WalkParameteres)this.parameters).FaceAnimTriggerName, ((WalkParameteres)this.parameters).BackAnimTriggerName);
                if (canWalk)
                {
                    targetsWalk.FinishWalk -= FinishWalk;
                    targetsWalk.FinishWalk += FinishWalk;
                }
                else
                {
                    targetsWalk.TeleportUnit(((WalkParameteres)this.parameters).MoveToTile);
                    FinishWalk();
                }
            }
        }

        public override void OnDestroyEvent()
        {
        }

        void FinishWalk()
        {
            // One-shot: a later FinishWalk event from another walk will not complete this act
            // again.
            targetsWalk.FinishWalk -= FinishWalk;
            switch (((WalkParameteres)this.parameters).FinishDir)
            {
                case FinishDirection.Left:
                    targetsWalk.FlipX(true, true);
                    break;
                case FinishDirection.Right:
                    targetsWalk.FlipX(true, false);
                    break;
                // Default keeps whatever facing the walk left.
                case FinishDirection.Default:
                default:
                    break;
            }
            checkSequenceComplete();
        }
    }
}
