/*
 * Settings for a drag step. An empty string turns its feature off, and a rewindNum of 3 makes a
 * failed drop step the cutscene back two steps.
 */
using System;
using UnityEngine;


namespace TutorialScripts.NewCutScene.Mark
{
    [Serializable]
    public class DragParameters : BaseParameters
    {
        public bool rewind;
        public bool WinBlock;

        public string fromTargetName = string.Empty;
        public string fromColliderName = string.Empty;
        public int rewindNum = 3;
        public string WinType = string.Empty;
        public string targetBlock = string.Empty;
        public DragParameters()
        {
        }
    }
}
