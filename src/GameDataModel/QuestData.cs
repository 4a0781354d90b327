/*
 * Holds one quest as read from the quest JSON: header values, the world list in dream, the bonus
 * map, its missions and its reward units with grid positions. QuestDataJsonParser fills these
 * fields and stores missions sorted ascending by ID, so GetMission scans them in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameDataModel {
    [Serializable]
    public class QuestData {

        [Serializable]
        public class MissionData {
            public int ID;
            public string title;
            public string description;
            public string mis_controller;
            public string mis_event;

            public int need;
            public int skip;
            public int no_skip;
            public int find;

            public int ontype;
            public int score;

            public List<int> target;
            public List<int> map;

            public QuestSearchParameter searchParameters;
        }

        [Serializable]
        public class RewardUnits {
            public int SID;
            public Vector2 positionInGrid;
        }

        public int ID;
        public int parentID;
        public string title;
        public string description;
        public int type;
        public int character;
        public int chapter;
        public string update;
        public int openLevel;
        public List<int> dream;
        public List<int> target;
        public DictString_Int bonus;
        public List<MissionData> missions;
        public List<RewardUnits> rewardUnits;

        /// <summary>
        /// Scans missions in list order and returns the first one whose ID matches, or null when
        /// none does. The missions list must be non-null, which a default-constructed QuestData
        /// does not provide.
        /// </summary>
        public MissionData GetMission(int missionID) {
            foreach (var mission in missions) {
                if (mission.ID == missionID) {
                    return mission;
                }
            }
            return null;
        }
    }
}
