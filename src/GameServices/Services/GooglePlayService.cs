/*
 * Implements IService on top of PlayGamesPlatform.Instance, translating the game's achievement and
 * leaderboard enums into platform ID strings through two lookup tables. Sign-in, sign-out, user
 * name, photo URL and connection checks pass straight through. Achievement progress either
 * increments or unlocks, depending on the achievement's own IsIncremental flag, and leaderboard
 * progress reports a raw score. An enum value missing from a table makes the setters report false
 * to their callback and then throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServices.Interfaces;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GameServices.Services
{
    public class GooglePlayService: IService
    {
        /// <summary>
        /// Twenty achievement types mapped to platform IDs; a type not listed here cannot be read
        /// or updated.
        /// </summary>
        private readonly Dictionary<AchievementType, string> _achievemetsIds = new Dictionary<AchievementType, string>()
        {
            {AchievementType.HutFood, "ACHIEVEMENT_ID_HUT_FOOD"},
            {AchievementType.Animal, "ACHIEVEMENT_ID_ANIMAL"},
            {AchievementType.CraftFood, "ACHIEVEMENT_ID_CRAFT_FOOD"},
            {AchievementType.Collection, "ACHIEVEMENT_ID_COLLECTION"},
            {AchievementType.CraftMaterial, "ACHIEVEMENT_ID_CRAFT_MATERIAL"},
            {AchievementType.Decor, "ACHIEVEMENT_ID_DECOR"},
            {AchievementType.Tree, "ACHIEVEMENT_ID_TREE"},
            {AchievementType.Field, "ACHIEVEMENT_ID_FIELD"},
            {AchievementType.CraftTreasure, "ACHIEVEMENT_ID_CRAFT_TREASURE"},
            {AchievementType.GuestAction, "ACHIEVEMENT_ID_GUEST_ACTION"},
            {AchievementType.Neighbors, "ACHIEVEMENT_ID_NEIGHBORS"},
            {AchievementType.TakeFullOneResource, "ACHIEVEMENT_ID_TAKE_FULL_ONE_RESOURCE"},
            {AchievementType.Resource, "ACHIEVEMENT_ID_RESOURCE"},
            {AchievementType.LevelUp, "ACHIEVEMENT_ID_LEVEL_UP"},
            {AchievementType.CraftJam, "ACHIEVEMENT_ID_CRAFT_JAM"},
            {AchievementType.OpenZone, "ACHIEVEMENT_ID_OPEN_ZONE"},
            {AchievementType.Crystal, "ACHIEVEMENT_ID_CRYSTAL"},
            {AchievementType.CatchCloud, "ACHIEVEMENT_ID_CATCH_CLOUD"},
            {AchievementType.VisitGame, "ACHIEVEMENT_ID_VISIT_GAME"},
            {AchievementType.Gift, "ACHIEVEMENT_ID_GIFT"}
        };
        
        /// <summary>
        /// Four leaderboard types mapped to the platform IDs used by ReportScore.
        /// </summary>
        private readonly Dictionary<LeaderboardType, string> _leaderboardsIds = new Dictionary<LeaderboardType, string>()
        {
            {LeaderboardType.HutMaterial, "LEADERBOARD_ID_HUT_MATERIAL"},
            {LeaderboardType.Order, "LEADERBOARD_ID_ORDER"},
            {LeaderboardType.CatchOwl, "LEADERBOARD_ID_CATCH_OWL"},
            {LeaderboardType.Animal, "LEADERBOARD_ID_ANIMAL"}
        };

        #region Constructor

        public GooglePlayService()
        {
        }

        #endregion

        #region GameService functions

        public void ConnectToGameService(Action<bool> callback)
        {
            // The callback receives the platform's sign-in result.
            PlayGamesPlatform.Instance.Authenticate(callback, false);
        }
        
        public void DisconnectFromGameService()
        {
            PlayGamesPlatform.Instance.SignOut();
        }

        public string GetUserName()
        {
            return PlayGamesPlatform.Instance.localUser.userName;
        }

        public string GetUserPhotoLink()
        {
            return PlayGamesPlatform.Instance.GetUserImageUrl();
        }

        public bool IsConnected()
        {
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }


        #endregion

        #region Achievement functions

        public void LoadAllAchievements(Action<IAchievement[]> callback)
        {
            // The callback gets the platform's achievement array as received, and only when one
            // was supplied.
            PlayGamesPlatform.Instance.LoadAchievements((achievements) =>
            {
                for (var i = 0; i < achievements.Length; i++)
                {
                    var item = (PlayGamesAchievement) achievements[i];
                }

                if (callback != null)
                    callback(achievements);
            });
        }

        public void GetAchievement(AchievementType type, Action<string, string, int, int> callback)
        {
            // Unknown types and achievements the platform does not return are ignored; the
            // callback is not invoked in either case.
            if (!_achievemetsIds.ContainsKey(type)) return;

            var acv = PlayGamesPlatform.Instance.GetAchievement(_achievemetsIds[type]);
            if (acv != null)
            {
                if (callback != null) 
                    callback(acv.Name, acv.Description, acv.CurrentSteps, acv.TotalSteps);
            }
        }

        public void SetAchievementProgress(AchievementType type, int steps, Action<bool> callback)
        {
            if (!_achievemetsIds.ContainsKey(type))
            {
                // The callback is told false before the exception, so a caller waiting on it still
                // gets an answer.
                callback(false);
                throw new ArgumentException("Achievement type not found");
            }

            // When the platform returns no achievement for the ID, nothing is reported and the
            // callback is never invoked.
            if (PlayGamesPlatform.Instance.GetAchievement(_achievemetsIds[type]) != null)
            {
                // Incremental achievements advance by steps; others are unlocked outright, and
                // steps is ignored.
                if (PlayGamesPlatform.Instance.GetAchievement(_achievemetsIds[type]).IsIncremental)
                {
                    PlayGamesPlatform.Instance.IncrementAchievement(_achievemetsIds[type], steps, callback);
                }
                else
                {
                    PlayGamesPlatform.Instance.UnlockAchievement(_achievemetsIds[type], callback);
                }
            }
        }

        #endregion


        #region Leaderboard function

        public void SetLeaderboardProgress(LeaderboardType type, int value, Action<bool> callback)
        {
            if (!_leaderboardsIds.ContainsKey(type))
            {
                callback(false);
                throw new ArgumentException("Achievement type not found");
            }
              
            // value is sent as the score, and the callback gets the platform's success flag.
            PlayGamesPlatform.Instance.ReportScore(value, _leaderboardsIds[type], callback);
        }

        #endregion

        #region Windows

        public void ShowAchievementWindow()
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        public void ShowLeaderboardWindow()
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        #endregion
    }
}
