/*
 * Exposes static entry points for sign-in, achievements, leaderboards and their windows,
 * delegating each call to one IService instance, a GooglePlayService created with the class. A
 * successful connection loads achievements and raises OnServiceConnect. Progress updates are
 * skipped while disconnected and raise the change events only when the service reports a change.
 */
using GameServices.Interfaces;
using GameServices.Services;
using JetBrains.Annotations;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

namespace GameServices
{
    [UsedImplicitly]
    public static class GameServiceController
    {
        private static IService _service = new GooglePlayService();
        public static System.Action OnServiceConnect;
        public static System.Action OnServiceDisconnect;
        public static System.Action<AchievementType> OnAchievementChange;
        public static System.Action<LeaderboardType> OnLeaderboardChange;

        /// <summary>
        /// When already connected, the callback gets true at once and no new sign-in starts;
        /// otherwise it receives the service's result after any connect work.
        /// </summary>
        public static void ConnectToService(System.Action<bool> callback = null)
        {
            if (IsConnected())
            {
                if (callback != null)
                    callback(true);
                return;
            }

            _service.ConnectToGameService(connect =>
            {
                if (connect)
                {
                    // Achievements are loaded and subscribers notified only on success; the
                    // callback runs in both cases.
                    LoadAllAchievements();
                    if (OnServiceConnect != null)
                        OnServiceConnect();
                }

                if (callback != null)
                    callback(connect);
            });
        }

        public static void DisconnectFromGameService()
        {
            // Disconnecting while not connected does nothing, so OnServiceDisconnect fires only
            // after a real sign-out call.
            if (!IsConnected()) return;

            _service.DisconnectFromGameService();
            if (OnServiceDisconnect != null)
                OnServiceDisconnect();
        }

        public static bool IsConnected()
        {
            return _service.IsConnected();
        }

        public static string GetUserName()
        {
            return _service.GetUserName();
        }

        public static string GetUserPhotoLink()
        {
            return _service.GetUserPhotoLink();
        }

        #region Achievement

        private static void LoadAllAchievements(System.Action<IAchievement[]> callback = null)
        {
            if (!IsConnected()) return;

            _service.LoadAllAchievements(callback);
        }

        /// <summary>
        /// Unlike the setters, this is not guarded by IsConnected and goes straight to the service.
        /// </summary>
        public static void GetAchievement(AchievementType type, System.Action<string, string, int, int> callback)
        {
            _service.GetAchievement(type, callback);
        }

        public static void SetAchievementProgress(AchievementType type, int steps)
        {
            if (!IsConnected()) return;

            // The service's bool decides whether OnAchievementChange fires; a false result raises
            // nothing.
            _service.SetAchievementProgress(type, steps, change =>
            {
                if (change && OnAchievementChange != null)
                    OnAchievementChange(type);
            });
        }

        #endregion

        #region Leaderboard

        public static void SetLeaderboardProgress(LeaderboardType type, int value)
        {
            if (!IsConnected()) return;

            // Reports the value as given; OnLeaderboardChange fires only on a true result.
            _service.SetLeaderboardProgress(type, value, change =>
            {
                if (change && OnLeaderboardChange != null)
                    OnLeaderboardChange(type);
            });
        }

        #endregion

        #region Windows

        public static void ShowAchievementWindow()
        {
            _service.ShowAchievementWindow();
        }

        public static void ShowLeaderboardWindow()
        {
            _service.ShowLeaderboardWindow();
        }
        #endregion
    }
}
