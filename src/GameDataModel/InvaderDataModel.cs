/*
 * Stores invader records in a serialized collection keyed by ID, with count, membership and lookup
 * helpers; UpdateObject does nothing, so contents are whatever the collection holds.
 */
using UnityEngine;

namespace GameDataModel
{
    public class InvaderDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public InvaderDataCollection invaderData;

        public int GetCount()
        {
            return invaderData.Count;
        }

        public bool Contains(int ID)
        {
            if (invaderData.ContainsKey(ID)) return true;

            return false;
        }

        public InvaderData GetInvader(int ID)
        {
            if (invaderData == null) Debug.LogError("Error");
            return invaderData[ID];
        }

        public void UpdateObject()
        {
        }
    }
}
