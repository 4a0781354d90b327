/*
 * ScriptableObject holding PersonagesData in a serialized dictionary keyed by int, with a count
 * and a lookup. The lookup checks first through HaveErrors and answers null for a missing
 * collection or an unknown ID, instead of indexing the dictionary.
 */
using CustomLogger;
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class PersonageDataCollection : SerializableDictionary<int, PersonagesData>
    {

    }

    public class PersonagesDataModels : ScriptableObject, IUpdatebleScriptableObject
    {
        [SerializeField]
        public PersonageDataCollection _personageData;

        public int GetCount()
        {
            return _personageData.Count;
        }

        public PersonagesData GetPersonage(int ID)
        {
            return (HaveErrors(ID)) ? null : _personageData[ID];
        }

        bool HaveErrors(int SID)
        {
            if (_personageData == null) 
            { 
                // A null collection is logged with high priority; an unknown ID returns true
                // without logging.
                DebugLogger.Error(this, "Scriptable Object is null! " + SID, LogColor.WHITE, LogPriority.HIGH);
                return true;
            }
            return !_personageData.Keys.Contains(SID);
        }

        public void UpdateObject() { }
    }
}
