namespace DrabeBex.Local
{
    /// <summary>
    /// How strongly the device presents a notification (the Android importance levels).
    /// </summary>
    public enum NotificationImportance
    {
        Default,
        Min,
        Low,
        High,
        Max
    }
}
