namespace TutorialScripts.NewCutScene.UnblockTarget
{
    using System;
    /// <summary>
    /// Target is the root whose colliders and drag scroll views are re-enabled.
    /// </summary>
    [Serializable]
    public class UnblockTargetParameters : BaseParameters
    {
        //если внутренние объекты неактивны, все равно разблокировать их
        public bool includeInactive;

        public UnblockTargetParameters(): base()
        {
        }
    }
}
