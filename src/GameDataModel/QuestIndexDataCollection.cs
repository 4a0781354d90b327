/*
 * Declares a serializable dictionary from string keys to quest index entries.
 */
using System;
using LitJson;
using UnityEngine;

namespace GameDataModel {
    [Serializable]
    public class QuestIndexDataCollection : SerializableDictionary<string, QuestIndexData> {}
}
