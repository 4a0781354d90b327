/*
 * Internal contract for a game-service backend. It connects and disconnects, reports the user name
 * and photo link, and reads or sets achievements and leaderboards. Results arrive through
 * callbacks rather than return values; GetAchievement passes two strings and two ints.
 */
using System;
using UnityEngine.SocialPlatforms;

namespace GameServices.Interfaces
{
    internal interface IService
    {
        void ConnectToGameService(Action<bool> callback);
        string GetUserName();
        string GetUserPhotoLink();
        bool IsConnected();
        void LoadAllAchievements(Action<IAchievement[]> callback);
        void GetAchievement(AchievementType type, Action<string, string, int, int> callback);
        void SetAchievementProgress(AchievementType type, int steps, Action<bool> callback);
        void SetLeaderboardProgress(LeaderboardType type, int value, Action<bool> callback);
        void ShowAchievementWindow();
        void ShowLeaderboardWindow();
        void DisconnectFromGameService();
    }
}
