/*
 * Stores the parsed quests in a Unity asset and answers lookups by quest ID with linear scans over
 * the _questData array. QuestDataCollection is a serializable int-keyed dictionary of quests, but
 * the model itself keeps only the array. GetMissions and QuestAvailableInWorld both go through
 * GetQuest.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace GameDataModel {
	[Serializable]
	public class QuestDataCollection : SerializableDictionary<int, QuestData> {}

	public class QuestDataModel : ScriptableObject, IUpdatebleScriptableObject {
		public QuestData[] _questData;

		public int GetCount() {
			return _questData.Length;
		}

		public bool Contains(int questID) {
			for (int i = 0; i < _questData.Length; i++) {
				if (questID == _questData[i].ID)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first quest with a matching ID. On a miss it logs an error and returns a
		/// fresh QuestData whose list fields are null, rather than returning null.
		/// </summary>
		public QuestData GetQuest(int questID) {
			for (int i = 0; i < _questData.Length; i++) {
				if (questID == _questData[i].ID)
					return _questData[i];
			}

			Debug.LogError("Empty data with" + questID);
			return new QuestData();
		}

		public List<QuestData.MissionData> GetMissions(int questID) {
			QuestData quest = GetQuest(questID);
			return quest.missions;
		}

		/// <summary>
		/// An empty dream list means the quest is open in every world; otherwise worldID must
		/// appear in it. With dream [2,5], world 5 gives true and world 3 gives false.
		/// </summary>
		public bool QuestAvailableInWorld(int questID, int worldID) {
			QuestData quest = GetQuest(questID);
			if (quest.dream.Count == 0)
				return true;
			else
				return quest.dream.Contains(worldID);
		}

		public void UpdateObject() {}
	}
}
