/*
 * Persists the Game Services connection state as an int in PrefsManager and computes the next
 * state after a preload sign-in attempt.
 */
using SaveManagerNamespace;

namespace Core.GameServices
{
    public static class GameServicesStateMachine
    {
        public static ConnectionState GetCurrentConnectionState()
        {
            var obj = PrefsManager.GetObj(PrefsTypes.NeedConnectGameServices);
            // The stored object must box an int, which is then read as a ConnectionState.
            ConnectionState state = (ConnectionState) obj;
            return state;
        }

        public static void OnPreloadConnectionFinished(bool result)
        {
            var curConnectionState = GetCurrentConnectionState();
            var stateToSave = curConnectionState;

            // Success always yields Connected. On failure, Default or Disconnected becomes
            // NeedConnect, and NeedConnect or Connected becomes Disconnected; any other state,
            // such as ConnectionBlocked, is saved unchanged.
            if (result) stateToSave = ConnectionState.Connected;
            else
            {
                switch (curConnectionState)
                {
                    case ConnectionState.Default:
                    case ConnectionState.Disconnected:
                        stateToSave = ConnectionState.NeedConnect;
                        break;
                    case ConnectionState.NeedConnect:
                    case ConnectionState.Connected:
                        stateToSave = ConnectionState.Disconnected;
                        break;
                }
            }
            PrefsManager.SetObj(PrefsTypes.NeedConnectGameServices, (int) stateToSave);
        }
        public static void SetConnectedState()
        {
            PrefsManager.SetObj(PrefsTypes.NeedConnectGameServices, (int)ConnectionState.Connected);
        }

        public static void SetDisconnectedState()
        {
            PrefsManager.SetObj(PrefsTypes.NeedConnectGameServices, (int)ConnectionState.Disconnected);
        }
    }
}
