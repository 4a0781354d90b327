/*
 * Holds one entry read from an MBox item: its texts, linked quest ID, devel data, time and main
 * reward SID, plus a serializable int-keyed collection of such entries.
 */
using System;
using LitJson;

namespace GameDataModel {
    [Serializable]
    public class RetentionData {
        public string title;
        public string description;
        public int questId;
        public RetentionDevelData devel;
        public int time;
        public int mainRewardSid;
    }

    [Serializable]
    public class RetentionDataCollection : SerializableDictionary<int, RetentionData> {}
}
