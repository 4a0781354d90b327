namespace DrabeBex.Push
{
    /// <summary>
    /// Marks the handler of push notifications (PushNotificationHandler); it has no calls yet.
    /// </summary>
    public interface IPushNotificationHandler
    {
    }
}
