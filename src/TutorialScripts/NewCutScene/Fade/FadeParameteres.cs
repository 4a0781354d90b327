/*
 * Parameters for a fade step; Time sets the fader duration in seconds.
 */
using System;
using UnityEngine;

namespace TutorialScripts.NewCutScene.Fade
{
    [Serializable]
    public class FadeParameteres : BaseParameters
    {
        public float Time = 2.5f;

        public FadeParameteres()
        {
        }
    }
}
