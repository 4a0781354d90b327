/*
 * Declares the animal record and a serializable int-keyed dictionary of them. It also declares a
 * ScriptableObject that answers count, membership and lookup by id over that dictionary.
 */
using System;

using UnityEngine;

namespace GameDataModel
{
	[Serializable]
	public class AnimalData : UnitDataObj
	{
		public int Base,BType,Count,Duration,Level,Market;
		public string PreView;
		public DictInt_Int Price;
		public int Skip,SpeedUp;
		public string Treasure;
		public string View;
		public int Visible;
		public int Finish;
		public DevelData Devel;
		public DictInt_Int Outs;
	}
}

[Serializable]
public class AnimalDataCollection : SerializableDictionary<int, GameDataModel.AnimalData>
{
	
}



namespace GameDataModel
{
	public class AnimalDataModel : ScriptableObject, IUpdatebleScriptableObject
	{

		public AnimalDataCollection _animalData;

		public int GetCount()
		{
			return _animalData.Count;
		}

		public bool Contains(int ID)
		{
			if (_animalData.ContainsKey(ID))
				return true;
			return false;
		}

		public AnimalData GetAnimal(int ID)
		{
			if (_animalData == null)
				Debug.LogError("Error");

			// Unlike Contains, this indexes without checking the key first.
			return _animalData[ID];
		}



		/// <summary>
		/// Empty, so a refresh through IUpdatebleScriptableObject leaves the stored data as it is.
		/// </summary>
		public void UpdateObject()
		{
		}
	}
}
