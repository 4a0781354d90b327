/*
 * Answers lookups on a FriendsViralDataModel fetched once from GameData in the constructor. For
 * each action ID it gives the friend help limit, the ask limit, the cooldown duration, and an
 * object sid and count. Every getter checks ContainsAction first and returns 0 for an unknown ID,
 * so 0 also means "no such action".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameDataModel;

namespace FriendsViral
{
    public class FriendsViralData
    {
        FriendsViralDataModel data;


        public FriendsViralData()
        {
            // When the model is missing, only an error is logged. The instance is still built, and
            // every method reads data.data, so each one relies on the model having loaded.
            data = GameData.GetModel<FriendsViralDataModel>();

            if (data == null)
            {
                UnityEngine.Debug.LogError("FriendsViralData is null!!!");
            }
        }

        public int GetMaxFriendHelpCount(int actID)
        {
            if(ContainsAction(actID))
            {
                return data.data[actID].maxFriendsCanHelpCount;
            }
            return 0;
        }

        public int GetMaxFriendAskCount(int actID)
        {
            if (ContainsAction(actID))
            {
                return data.data[actID].maxFriendsAskCount;
            }
            return 0;
        }

        public int GetColdawnDuration(int actID)
        {
            if(ContainsAction(actID))
            {
                return data.data[actID].coldawnDuration;
            }
            return 0;
        }

        public bool ContainsAction(int actID)
        {
            return data.data.ContainsKey(actID);
        }

        public int GetObjectSidForAction(int actID)
        {
            if(ContainsAction(actID))
            {
                return data.data[actID].objectSid;
            }
            return 0;
        }

        public int GetObjectCountForAction(int actID)
        {
            if(ContainsAction(actID))
            {
                return data.data[actID].objectCount;
            }
            return 0;
        }

        /// <summary>
        /// ToList builds a new list on each call, so callers can change it without touching the
        /// model; its order follows the key collection's enumeration.
        /// </summary>
        public List<int> GetActionsID()
        {
            return data.data.Keys.ToList();
        }
    }
}
