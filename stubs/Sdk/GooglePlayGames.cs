// Stand-in for the Google Play Games plugin for Unity (namespaces GooglePlayGames and
// GooglePlayGames.BasicApi): PlayGamesPlatform, PlayGamesAchievement, Achievement.
// Nobody can sign in here: Authenticate answers false and the user stays signed out. Achievements
// and scores the game reports are kept in memory for the life of the process.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform instance;

		private readonly LocalUser user = new LocalUser();
		private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		internal readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			user.Authenticate(callback);
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		/// <summary>
		/// Nobody is signed in, so there is nobody to sign out.
		/// </summary>
		public void SignOut()
		{
		}

		/// <summary>
		/// The signed-in player's picture; nobody is signed in, so there is none.
		/// </summary>
		public string GetUserImageUrl()
		{
			return null;
		}

		/// <summary>
		/// The achievement as far as the game has reported it, or null when it never has.
		/// </summary>
		public Achievement GetAchievement(string achievementId)
		{
			Achievement achievement;
			return achievements.TryGetValue(achievementId, out achievement) ? achievement : null;
		}

		public void UnlockAchievement(string achievementID, Action<bool> callback)
		{
			Achievement achievement = GetOrAdd(achievementID);
			achievement.CurrentSteps = achievement.TotalSteps;
			if (callback != null)
				callback(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Achievement achievement = GetOrAdd(achievementID);
			achievement.IsIncremental = true;
			achievement.CurrentSteps += steps;
			if (achievement.CurrentSteps > achievement.TotalSteps)
				achievement.TotalSteps = achievement.CurrentSteps;
			if (callback != null)
				callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> loaded = new List<IAchievement>();
			foreach (KeyValuePair<string, Achievement> pair in achievements)
				loaded.Add(new PlayGamesAchievement(pair.Key, pair.Value));
			if (callback != null)
				callback(loaded.ToArray());
		}

		/// <summary>
		/// Keeps the best score reported for each board.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!Scores.TryGetValue(board, out best) || score > best)
				Scores[board] = score;
			if (callback != null)
				callback(true);
		}

		/// <summary>
		/// There is no Play Games screen to show here.
		/// </summary>
		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}

		private Achievement GetOrAdd(string achievementId)
		{
			Achievement achievement;
			if (!achievements.TryGetValue(achievementId, out achievement))
			{
				achievement = new Achievement { Name = achievementId, Description = string.Empty, TotalSteps = 1 };
				achievements.Add(achievementId, achievement);
			}
			return achievement;
		}

		/// <summary>
		/// The player on this device: never signed in.
		/// </summary>
		private sealed class LocalUser : ILocalUser
		{
			public string userName
			{
				get { return string.Empty; }
			}

			public void Authenticate(Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}
		}
	}

	public class PlayGamesAchievement : IAchievement
	{
		internal readonly string Id;
		internal readonly Achievement Data;

		internal PlayGamesAchievement(string id, Achievement data)
		{
			Id = id;
			Data = data;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		public bool IsIncremental { get; set; }

		public int CurrentSteps { get; set; }

		public int TotalSteps { get; set; }

		public string Description { get; set; }

		public string Name { get; set; }
	}
}
