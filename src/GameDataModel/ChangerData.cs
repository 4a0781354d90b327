using System;

namespace GameDataModel
{
	/// <summary>
	/// A changer unit: whether it turns into another unit when it starts, and the sid of that unit
	/// (0 when the table names none). Built by ChangerDataParser.
	/// </summary>
	[Serializable]
	public class ChangerData
	{
		public int newSID;
		public bool needChange;
	}
}
