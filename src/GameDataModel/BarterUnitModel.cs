using System;
using UnityEngine;

namespace GameDataModel
{
	[Serializable]
	public class BarterUnitDataCollection : SerializableDictionary<int, BarterUnitData>
	{
	}

	/// <summary>
	/// Barter units' records (levels, treasure) keyed by sid; the barter recipes themselves are in
	/// BarterDataModels.
	/// </summary>
	public class BarterUnitModel : ScriptableObject
	{
		public BarterUnitDataCollection _barterUnitData;

		/// <summary>
		/// A missing id throws KeyNotFoundException.
		/// </summary>
		public BarterUnitData GetBarter(int ID)
		{
			if (_barterUnitData == null)
				Debug.LogError("Error");

			return _barterUnitData[ID];
		}
	}
}
