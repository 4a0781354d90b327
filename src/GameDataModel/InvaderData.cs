/*
 * Defines invader records with level, count on map, timings, treasure names and devel data.
 * InvaderDataCollection maps IDs to these records and sits outside the namespace.
 */
using System;
using System.Collections.Generic;

namespace GameDataModel
{
    [Serializable]
    public class InvaderData : UnitDataObj
    {
        public int Id;
        public DevelData Devel;
        public int Level;
        public int CountOnMap;
        public int Time;
        public List<string> treasures;
        public int Market;
		public int Duration;
    }
}

[Serializable]
public class InvaderDataCollection : SerializableDictionary<int, GameDataModel.InvaderData> {}
