/*
 * Defines friends viral action settings as FriendsViralActionData records. They are stored in
 * DictIntFVAData, an int-keyed serializable map, which FriendsViralDataModel keeps as a
 * ScriptableObject field with no further logic.
 */
using System;
using UnityEngine;

namespace GameDataModel
{
    [Serializable]
    public class FriendsViralDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public DictIntFVAData data;

        public void UpdateObject()
        {
        }
    }

    [Serializable]
    public class FriendsViralActionData
    {
        public int id;
        public int coldawnDuration;
        public int objectSid;
        public int objectCount;
        public int maxFriendsAskCount;
        public int maxFriendsCanHelpCount;
    }

    [Serializable]
    public class DictIntFVAData : SerializableDictionary<int, FriendsViralActionData> { }
}
