namespace TutorialScripts.NewCutScene
{
    /// <summary>
    /// The kind of a cut-scene step: one member per act component (CutSceneActCreator builds it).
    /// </summary>
    public enum Acts
    {
        NONE,
        MarkAct,
        Highlight,
        Tween,
        WalkTo,
        FocusAct,
        SayAct,
        ChangeInterfaceStateAct,
        FollowAct,
        UnFollowAct,
        BlockInterfaceAct,
        UnblockInterfaceAct,
        UIHighlightAct,
        ClickAct,
        SceneClickAct,
        InstantiateAct,
        DestroyAct,
        FadeAct,
        UnFadeAct,
        MoveAct,
        HandAct,
        MarkUIAct,
        DragAct,
        UseAnimationAct,
        GetMaterialsAct,
        ParticleAct,
        BlockTargetAct,
        UnblockTargetAct
    }
}
