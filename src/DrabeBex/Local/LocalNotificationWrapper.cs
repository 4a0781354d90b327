/*
 * Forwards sends and cancels to the injected handler, taking either a numeric id or a type name
 * hashed to an id, so a name used with Send can later cancel that notification through Cancel.
 */
using System.Collections;

namespace DrabeBex.Local
{
    public class LocalNotificationWrapper
    {   
        ILocalNotificationHandler _localNotificationHandler;

        public LocalNotificationWrapper(ILocalNotificationHandler LocalNotificationHandler)
        {
            _localNotificationHandler = LocalNotificationHandler;
        }

        public void Send(string typename,  NotificationData data)
        {
            // A null typename fails inside CalcHash before the handler is reached.
            var hashedId =  CalcHash(typename);
            _localNotificationHandler.SendNotification(hashedId,  data);
        }

        public void Send(int id,  NotificationData data)
        {
            _localNotificationHandler.SendNotification(id,  data);
        }

        public void Send(string typename, Hashtable data)
        {
            var hashedId = CalcHash(typename);
            _localNotificationHandler.SendNotification(hashedId, data);
        }

        public void Send(int id, Hashtable data)
        {
            _localNotificationHandler.SendNotification(id, data);
        }

        public void Cancel(string typename)
        {
            var hashedId = CalcHash(typename);
            _localNotificationHandler.CancelNotification(hashedId);
        }

        public void Cancel(int id)
        {
            _localNotificationHandler.CancelNotification(id);
        }


        public void CancelAll()
        {
            _localNotificationHandler.CancelAllNotifications();
        }

        private int CalcHash(string target)
		{
			// Masking with 0x7FFFFFFF clears the sign bit so ids are never negative; a hash of -5
			// (0xFFFFFFFB) becomes 2147483643. Distinct names can still collide.
			return target.GetHashCode() & 0x7FFFFFFF;
		}
    }
}
