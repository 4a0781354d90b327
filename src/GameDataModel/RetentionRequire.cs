using System;

namespace GameDataModel
{
	/// <summary>
	/// One retention day: t is the wait in seconds before it can be taken, open the name of its
	/// preview sprite. Read with JsonMapper, so the field names are the JSON keys.
	/// </summary>
	[Serializable]
	public class RetentionRequire
	{
		public int t;
		public string open;
	}
}
