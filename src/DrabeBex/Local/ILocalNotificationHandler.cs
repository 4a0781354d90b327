using System.Collections;

namespace DrabeBex.Local
{
    /// <summary>
    /// Schedules and cancels local notifications on the device, by id.
    /// </summary>
    public interface ILocalNotificationHandler
    {
        void SendNotification(int id, NotificationData notificationData);
        void SendNotification(int id, Hashtable notificationHashtableData);
        void CancelNotification(int id);
        void CancelAllNotifications();
    }
}
