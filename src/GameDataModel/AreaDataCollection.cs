using System;

namespace GameDataModel
{
	/// <summary>
	/// Footprints keyed by sid (AreaDataModel).
	/// </summary>
	[Serializable]
	public class AreaDataCollection : SerializableDictionary<int, Area>
	{
	}
}
