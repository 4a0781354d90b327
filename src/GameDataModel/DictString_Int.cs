using System;

/// <summary>
/// Text key to count, e.g. a price per social network.
/// </summary>
[Serializable]
public class DictString_Int : SerializableDictionary<string, int>
{
}
