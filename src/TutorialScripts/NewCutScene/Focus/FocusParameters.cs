/*
 * Parameters for a focus step: the move duration in seconds and an optional position, where zero
 * means focus the target.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Focus
{
    [Serializable]
    public class FocusParameters : BaseParameters
    {
        public float Time = 2.5f;
        public Vector3 Position = Vector3.zero;

	    public FocusParameters()
        {
        }
    }
}
