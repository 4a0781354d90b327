/*
 * Implements IPushNotificationHandler with only an empty parameterless constructor.
 */
using DrabeBex.Push;

public class PushNotificationHandler : IPushNotificationHandler
{
    public PushNotificationHandler()
    {

    }
}
