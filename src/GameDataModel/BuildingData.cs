using System;

namespace GameDataModel
{
	/// <summary>
	/// A factory building's record: its levels and crafts (Devel), the treasure a guest gets, the
	/// level it starts at when bought, and whether a slot's craft may be skipped by watching an ad.
	/// </summary>
	[Serializable]
	public class BuildingData : UnitDataObj
	{
		public DevelData Devel;
		public string Treasure;
		public int Start;
		public bool ADskip;
	}

	[Serializable]
	public class BuildingDataCollection : SerializableDictionary<int, BuildingData>
	{
	}
}
