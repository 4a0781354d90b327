/*
 * Holds one purchase in progress: its product type, the offer's sid and optional sub sid, a bonus
 * flag and a path. ToString prints these one per line for logging.
 */
using IAPSystem.IapTypes;
using UnityEngine;

namespace IAPSystem
{
    public class IapItem
    {
        private string iapTypeFieldName = "type";
        private string iapActionIdFieldName = "pos";
        private string iapActionSubIdFieldName = "subpos";
        
        /// <summary>
        /// Set from the offer in CreateIapItem and set again in IapManager.BuyIap to the type that
        /// was actually bought.
        /// </summary>
        public IapType CurType { get; set; }
        
        public string Path { get; set; }
        
        public string ActionId{ get; set; }
        public string ActionSubId{ get; set; }
        public bool Bonus{ get; set; }
        
        public override string ToString()
        {
            string str = string.Empty;
            str += "CurType: " + CurType;
            str += "\nPath: " + Path;
            str += "\nActionId: " + ActionId;
            str += "\nActionSubId: " + ActionSubId;
            str += "\nBonus: " + Bonus;
            
            return str;
        }
    }
}
