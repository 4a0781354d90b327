/*
 * Connects to Google Play Games based on a persisted connection state and reports the outcome to
 * queued callbacks. TryConnectToGameService adds the caller's callback to a static event and reads
 * the state from GameServicesStateMachine. It then either authenticates or answers false when the
 * state is blocked. The authentication callback updates the stored state and fires each queued
 * handler once.
 */
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace Core.GameServices
{
    public static class GameServicesConnection
    {
        /// <summary>
        /// Starts with an empty delegate so it can be invoked without a null check.
        /// </summary>
        private static event System.Action<bool> OnConnectionResponse = delegate{};
        public static void TryConnectToGameService(System.Action<bool> callback = null, bool forceConnect = false)
        {
            if (callback != null) OnConnectionResponse += callback;

            var state = GameServicesStateMachine.GetCurrentConnectionState();
            // forceConnect overrides a ConnectionBlocked state; every other state proceeds to a
            // connection attempt.
            var load = forceConnect || !state.Equals(ConnectionState.ConnectionBlocked);

            if (load)
            {
                ConnectToGameService(state);
            }
            else
            {
                InvokeCallback(false);
            }
        }

        public static Dictionary<string, object> GetUserInfoFormGameService()
        {
            var state = GameServicesStateMachine.GetCurrentConnectionState();
            if (!state.Equals(ConnectionState.NeedConnect))
                return new Dictionary<string, object>();

            TryConnectToGameService();
            // Checked right after the attempt; if the player is not authenticated at that point,
            // an empty dictionary comes back.
            if(!IsConnected())
                return new Dictionary<string, object>();
        
            var userInfo = new Dictionary<string, object>
            {
                {"photo", GetUserPhotoLink()},
                {"aka", GetUserName()}
            };
            return userInfo;
        }

        public static void DisconnectFromGameService()
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated())
            {
                PlayGamesPlatform.Instance.SignOut();
            }
            GameServicesStateMachine.SetDisconnectedState();
        }

        public static bool IsConnected()
        {
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }

        private static void ConnectToGameService(ConnectionState state)
        {
            // The Default state takes the preload path, which lets the state machine work out the
            // next state from the result; any other state goes through OnConnectionCallback.
            // Players who are already authenticated get the callback at once with true.
            var callback = state.Equals(ConnectionState.Default) ? (System.Action<bool>)OnPreloadConnectionCallback : OnConnectionCallback;
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                PlayGamesPlatform.Instance.Authenticate(callback, false);
            }
            else
            {
                callback(true);
            }
        }

        private static void OnPreloadConnectionCallback(bool result)
        {
            GameServicesStateMachine.OnPreloadConnectionFinished(result);
            InvokeCallback(result);
        }

        private static void OnConnectionCallback(bool result)
        {
            GameServicesStateMachine.SetConnectedState();
            InvokeCallback(result);
        }
        
        private static void InvokeCallback(bool result)
        {
            // Handlers are taken and the event is reset before invoking, so each queued callback
            // runs for one result only, and callbacks added during invocation wait for the next
            // result.
            var handlers = OnConnectionResponse;
            OnConnectionResponse = delegate{};
            handlers(result);
        }

        private static string GetUserName()
        {
            return PlayGamesPlatform.Instance.localUser.userName;
        }

        private static string GetUserPhotoLink()
        {
            return PlayGamesPlatform.Instance.GetUserImageUrl();
        }
    }
}
