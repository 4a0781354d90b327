/*
 * Holds achievement entries in a ScriptableObject list and looks one up by Id with a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameDataModel
{
	[System.Serializable]
	public class AchievementsData
	{
		public int Id;
		public int Sid;
		public int FinalCount;
	}

	[System.Serializable]
	public class AchievementsDataModel : ScriptableObject
	{
		public List<AchievementsData> achievementsData;

		public AchievementsData GetData(int ID)
		{
			if (achievementsData == null)
				Debug.LogError("Error");
			// With no match, a fresh AchievementsData with zero fields is returned instead of
			// null. With several matches the last one wins, because the loop does not stop early.
			AchievementsData achData = new AchievementsData();
			for (int i = 0; i < achievementsData.Count; i++)
			{
				if (achievementsData[i].Id == ID)
					achData = achievementsData[i];
			}
			return achData;
		}
	}
}
