using System.Collections.Generic;

/// <summary>
/// Sid to count (the ship hold). The counts are kept masked in memory, each XORed with a key drawn
/// per instance, so a memory scanner does not find the plain numbers; the indexer and
/// GetDictionary(false) hand them out as they are.
/// </summary>
public class ProtectedDictionary
{
	private readonly int _mask = UnityEngine.Random.Range(1, int.MaxValue);
	private readonly Dictionary<int, int> _maskedValues = new Dictionary<int, int>();

	public Dictionary<int, int>.KeyCollection Keys
	{
		get { return _maskedValues.Keys; }
	}

	public int this[int key]
	{
		get { return _maskedValues[key] ^ _mask; }
		set { _maskedValues[key] = value ^ _mask; }
	}

	public void Add(int key, int value)
	{
		_maskedValues.Add(key, value ^ _mask);
	}

	public bool ContainsKey(int key)
	{
		return _maskedValues.ContainsKey(key);
	}

	/// <summary>
	/// A copy: with masked false the plain counts (what is shown and saved), with true the counts as
	/// they are held in memory.
	/// </summary>
	public Dictionary<int, int> GetDictionary(bool masked)
	{
		var result = new Dictionary<int, int>(_maskedValues.Count);
		foreach (var pair in _maskedValues)
		{
			result.Add(pair.Key, masked ? pair.Value : pair.Value ^ _mask);
		}
		return result;
	}
}
