namespace CustomLogger
{
    /// <summary>
    /// Weight of a DebugLogger line, lowest first; Low is the default. The call sites spell some in
    /// several cases; each spelling is its own member and shares the value of the first one.
    /// </summary>
    public enum LogPriority
    {
        Low,
        LOW = Low,
        high,
        HIGH = high,
        IMPORTANT,
        Critical,
        CRITICAL = Critical
    }
}
