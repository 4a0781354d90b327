/*
 * Holds no state; its single constructor takes no arguments and does nothing.
 */
namespace DrabeBex.Push
{
    public class PushNotificationWrapper
    {
        public PushNotificationWrapper()
        {
            
        }
    }
}
