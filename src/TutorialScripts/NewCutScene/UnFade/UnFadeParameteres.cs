/*
 * Serializable un-fade duration in seconds, default 2.5, which also delays completion.
 */
namespace TutorialScripts.NewCutScene.UnFade
{
    using System;

    [Serializable]
    public class UnFadeParameteres : BaseParameters
    {
        public float Time = 2.5f;

        public UnFadeParameteres(): base()
        {
        }
    }
}
