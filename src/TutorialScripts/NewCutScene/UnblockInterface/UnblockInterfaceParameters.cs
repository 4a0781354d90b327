/*
 * Serializable parameters that add nothing; UnblockInterfaceAct checks only the inherited Target.
 */
namespace TutorialScripts.NewCutScene.UnblockInterface
{
    using System;

    [Serializable]
    public class UnblockInterfaceParameters : BaseParameters
    {
        public UnblockInterfaceParameters(): base()
        {
        }
    }
}
