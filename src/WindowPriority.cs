/// <summary>
/// Window priorities from EndOfQueue at 0 upward; Count is 5, the number of members before it.
/// </summary>
public enum WindowPriority {
    EndOfQueue = 0,
    Low,
    Normal,
    High,
    OverOtherWindows,
    Count
}
