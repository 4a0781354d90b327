/*
 * Serializable personage record extending UnitDataObj, with int flags for market, enabled, new,
 * visible and order, plus preview, backview, title and description strings filled by
 * PersonagesDataParser.
 */
using CustomLogger;
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class PersonagesData : UnitDataObj
    {
        public int Market;
        public int Enabled;
        public int New;
        public int Visible;
        public int Order;
        public string Preview;
        public string Backview;
        public string Title;
        public string Description;
       
    }
}
