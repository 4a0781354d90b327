using System;

namespace GameDataModel
{
	/// <summary>
	/// Changer records keyed by sid (ChangerDataParser.GetChangersData).
	/// </summary>
	[Serializable]
	public class ChangerDataCollection : SerializableDictionary<int, ChangerData>
	{
	}
}
