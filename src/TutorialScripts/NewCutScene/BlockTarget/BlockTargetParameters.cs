/*
 * When includeInactive is true, components on the target's inactive children are locked too.
 */
using System;
using UnityEngine;



namespace TutorialScripts.NewCutScene.BlockTarget
{
    [Serializable]
    public class BlockTargetParameters : BaseParameters
    {
        public bool includeInactive = false;
        
    }
}
