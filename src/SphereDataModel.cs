/*
 * Holds sphere entries keyed by integer ID, each adding a treasure string to the UnitDataObj
 * fields, and offers count, key check and lookup.
 */
using GameDataModel;
using UnityEngine;

[System.Serializable]
public class SphereData : UnitDataObj
{
    /// <summary>
    /// Taken from the JSON "treasure" field by SphereDataParser.
    /// </summary>
    public string Treasure;
}

[System.Serializable]
public class SphereDataCollection : SerializableDictionary<int, SphereData> { }

public class SphereDataModel : ScriptableObject, IUpdatebleScriptableObject
{
    public SphereDataCollection _sphereData;

    // Collection lenght
    public int GetCount()
    {
        return _sphereData.Count;
    }
    // Check Unit ID exist
    public bool Contains(int id)
    {
        return _sphereData.ContainsKey(id);
    }
    public SphereData GetSphere(int ID)
    {
        if (_sphereData == null)
        {
            Debug.LogError("Error");
        }
        return _sphereData[ID];
    }
    public void UpdateObject()
    {
    }
}
