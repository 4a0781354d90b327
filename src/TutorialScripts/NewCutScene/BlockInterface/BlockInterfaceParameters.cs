/*
 * Adds cameraOn; true leaves camera movement enabled during the block.
 */
using System;
using UnityEngine;


namespace TutorialScripts.NewCutScene.BlockInterface
{
    [Serializable]
    public class BlockInterfaceParameters : BaseParameters
    {
        public bool cameraOn = false;
    }
}
