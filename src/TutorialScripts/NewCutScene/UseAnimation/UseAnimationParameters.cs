/*
 * Serializable parameters naming the Animator state that UseAnimationAct plays; empty by default.
 */
namespace TutorialScripts.NewCutScene.UseAnimation
{
    using System;

    [Serializable]
    public class UseAnimationParameters : BaseParameters
    {
        public string AnimationName = string.Empty;

        public UseAnimationParameters() : base()
        {
        }
    }
}
