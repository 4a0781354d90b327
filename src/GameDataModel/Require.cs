using System;

namespace GameDataModel
{
	/// <summary>
	/// One level step of a devel "req" block: t is the work time in seconds, c the capacity at that
	/// level. Read with JsonMapper, so the field names are the JSON keys.
	/// </summary>
	[Serializable]
	public class Require
	{
		public int t;
		public int c;
	}
}
