/*
 * ScriptableObject that keeps bank offers in a list and finds one by Sid with a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameDataModel
{ 
	public class BankItemDataModel : ScriptableObject, IUpdatebleScriptableObject
	{
		public List<BankItemData> _BankItemData;
		
		public int GetCount()
		{
			return _BankItemData.Count;
		}
		
		public BankItemData GetBankItem(int ID)
		{
			if (_BankItemData == null)
				Debug.LogError("Error");
			foreach (BankItemData item in _BankItemData)
			{
				if (ID == item.Sid)
					return item;
			}
			// The first match wins; with no match a new empty BankItemData is returned, not null.
			return new BankItemData();
		}
		
		
		
		public void UpdateObject()
		{
		}
		
	}
	
	
	
}
