namespace TutorialScripts.NewCutScene
{
    /// <summary>
    /// When a step lets the next one start: after its work (Sequence) or at once (Paralel), each
    /// optionally after its TimerTime.
    /// </summary>
    public enum FinishTypes
    {
        Sequence,
        Paralel,
        SequenceTimer,
        ParalelTimer
    }
}
