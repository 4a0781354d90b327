namespace TutorialScripts.NewCutScene
{
    /// <summary>
    /// Which way a walking personage faces when its walk ends.
    /// </summary>
    public enum FinishDirection
    {
        Default,
        Left,
        Right
    }
}
