using System;
using System.Collections.Generic;

/// <summary>
/// Material id to count, as the tables' price, outs and devel blocks hold it.
/// </summary>
[Serializable]
public class DictInt_Int : SerializableDictionary<int, int>
{
	/// <summary>
	/// A copy as a plain dictionary, for the Stock calls; changing it leaves the table untouched.
	/// </summary>
	public Dictionary<int, int> AsDictionary
	{
		get { return new Dictionary<int, int>(this); }
	}
}
