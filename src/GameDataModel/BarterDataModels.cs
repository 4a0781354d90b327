/*
 * Declares the barter record and its int-keyed serializable dictionary. It also declares a
 * ScriptableObject that exposes count and lookup by id over that dictionary. The record's fields
 * mirror those BarterDataParser reads.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using GameDataModel;
namespace GameDataModel
{
	[System.Serializable]
	public class BarterData : UnitDataObj
	{
		public int Time;
		public DictInt_Int Items;
		public string Treasure;
		public int Level;
		public DictInt_Int Outs;
		public string Building;
	}
	
	[System.Serializable]
	public class BarterDataCollection : SerializableDictionary<int, BarterData>
	{
		
	}

	public class BarterDataModels : ScriptableObject, IUpdatebleScriptableObject 
	{
		public BarterDataCollection _barterData;
		
		public int GetCount ()
		{
			return _barterData.Count;
		}

		public BarterData GetBarter (int ID)
		{
			if (_barterData == null)
				Debug.LogError ("Error");

			// No key check is made, so an unknown id is left to the dictionary's indexer.
			return _barterData [ID];
		}

		public void UpdateObject ()
		{
		}
	}
}
