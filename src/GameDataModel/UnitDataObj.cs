using System;

namespace GameDataModel
{
	/// <summary>
	/// Base of the per-sid config records (AnimalData, PlantData, BoxData...). ID is the sid the
	/// record is keyed by; the parsers set it from the JSON key, and Unit sets it from its save data.
	/// </summary>
	[Serializable]
	public class UnitDataObj
	{
		public int ID;
	}
}
