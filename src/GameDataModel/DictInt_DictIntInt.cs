using System;

/// <summary>
/// Id to a material-count map, e.g. devel "craft" (item sid to its requirements by level) or a
/// calendar month (day to its reward).
/// </summary>
[Serializable]
public class DictInt_DictIntInt : SerializableDictionary<int, DictInt_Int>
{
}
