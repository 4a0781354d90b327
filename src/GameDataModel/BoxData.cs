using System;

namespace GameDataModel
{
	/// <summary>
	/// A one-shot treasure box: the treasure string it pays out when opened.
	/// </summary>
	[Serializable]
	public class BoxData : UnitDataObj
	{
		public string Treasure;
	}

	[Serializable]
	public class BoxDataCollection : SerializableDictionary<int, BoxData>
	{
	}
}
