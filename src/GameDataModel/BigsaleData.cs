/*
 * Serializable records for big sales. BigsaleData holds one sale with an ordered list of
 * BigsaleItemData, and each item carries an sid, count, old and new price and a nested item
 * dictionary. BigsaleDataCollection keys sales by string ID.
 */
using GameDataModel;
using System;
using System.Collections.Generic;

namespace GameDataModel
{
    [Serializable]
    public class BigsaleData
    {
        public string ID;
        public int order;
        public string title;
        public ActionType type;
        /// <summary>
        /// BigsaleDataJsonParser fills this from the JSON image field.
        /// </summary>
        public int personageID;
        public int startTime;
        public int duration;
        public List<BigsaleItemData> items;
        public string socialPlatform;
        public int unlockQuest;
        public int unlockLevel;
        public int levelTo;
    }


    [Serializable]
    public class BigsaleItemData
    {
        public DictInt_Int items;
        public int sid;
        public int count;
        public int priceOld;
        public int priceNew;
    }


    [Serializable]
    public class BigsaleDataCollection : SerializableDictionary<string, BigsaleData>
    {

    }

}
