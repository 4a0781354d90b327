/*
 * Serializable parameters that add nothing; UnfollowAct checks only the inherited Target.
 */
namespace TutorialScripts.NewCutScene.Unfollow
{
    using System;

    [Serializable]
    public class UnfollowParameters : BaseParameters
    {
        public UnfollowParameters(): base()
        {
        }
    }
}
