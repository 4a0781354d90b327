/*
 * Serializable money entry as filled by MoneyDataParser, holding its ID, date range, social name,
 * level list, level, duration and enabled flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameDataModel
{
    [Serializable]
    public class MoneyData
    {
        public string ID;
        public int DateTo;
        public int DateFrom;
        public string Social;
        public List<int> Level;
        public int CLevel;
        public int Duration;
        public bool Enabled;
    }
}
