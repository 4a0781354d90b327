/*
 * WinType switches the act to window clicks, targetBlock names an object to lock, and WinBlock
 * controls unlocking.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Click
{
    [Serializable]
    public class ClickParameters : BaseParameters
    {
        public int ItemOrderInGrid = 0;
        public bool WinBlock = false;

        public string WinType = string.Empty;
        public string targetBlock = string.Empty;

    }
}
