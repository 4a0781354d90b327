/*
 * Handles app lifecycle only when _enablePushes is set: Awake and resume call ClearNotifications,
 * and going to background calls StartAllPushes.
 */
using UnityEngine;
using CustomLogger;

namespace PushNotifications.PushData
{
    public class PushManager : MonoBehaviour
    {
        [SerializeField] bool _enablePushes;

        void OnApplicationPause(bool pauseStatus)
        {
            if (!_enablePushes)
                return;

            // Unity passes true when the app goes to background and false when it resumes.
            if (pauseStatus)
            {
                StartAllPushes();
            }
            else ClearNotifications();
        }

        void Awake()
        {
            if (!_enablePushes)
                return;

            ClearNotifications();
        }

        void ClearNotifications()
        {
        }

        void StartAllPushes()
        {
        }
    }
}
