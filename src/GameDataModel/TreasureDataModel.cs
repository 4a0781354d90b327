
/// <summary>
/// Holds treasure definitions keyed by string ID. Each TreasureData maps named variants to Treasure
/// records: the main one under its own ID and others under "guestkick", "removekick", "kick" and
/// "auto", and each getter returns null when its key is missing. A Treasure lists fixed items with
/// count, probability and try values, random materials with counts, and three try settings for
/// random materials and collections.
/// </summary>
[System.Serializable]
public class TreasureDataCollection : SerializableDictionary<string, GameDataModel.TreasureData> { }

namespace GameDataModel
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    // Treasure data collection structure
    [Serializable]
    public class TreasureData
    {
        public string ID;
        /// <summary>
        /// Filled by TreasureDataParser with every sub-key of the entry, including the one equal to
        /// ID.
        /// </summary>
        public DictStr_Tr Treasures;

        public Treasure GetMainTreasure()
        {
            // The main variant is the one whose key equals the entry's own ID, so entry "12" looks
            // up Treasures["12"].
            if(this.Treasures.ContainsKey(this.ID))
            {
                return this.Treasures[this.ID];
            }
            return null;
        }
        public Treasure GetGuestTreasure()
        {
            if (this.Treasures.ContainsKey("guestkick"))
            {
                return this.Treasures["guestkick"];
            }
            return null;
        }
        public Treasure GetRemoveTreasure()
        {
            if (this.Treasures.ContainsKey("removekick"))
            {
                return this.Treasures["removekick"];
            }
            return null;
        }
        public Treasure GetKickTreasure()
        {
            if (this.Treasures.ContainsKey("kick"))
            {
                return this.Treasures["kick"];
            }
            return null;
        }
        public Treasure GetAutoTreasure()
        {
            if (this.Treasures.ContainsKey("auto"))
            {
                return this.Treasures["auto"];
            }
            return null;
        }
    }

    [Serializable]
    public class Treasure
    {
        public List<ItemData> Items;
        public List<RandomMaterial> RandomMaterials;

        /// <summary>
        /// Read from mcount, rcount and rpercent; if any of them is not an integer, parsing fails
        /// and the whole load stops.
        /// </summary>
        public int TryRndMaterialCount;
        public int TryRndCollectionCount;
        public int TryRndCollectionPercent;
    }

    [Serializable]
    public class ItemData
    {
        public int Id;
        public int Count;
        public int Probability;
        public int Try;
    }

    [Serializable]
    public class RandomMaterial
    {
        public int Id;
        public int Count;
    }


    [Serializable]
    public class DictStr_Tr : SerializableDictionary<string, Treasure> { }


    public class TreasureDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public TreasureDataCollection _treasureData;


        // Collection lenght
        public int GetCount()
        {
            return _treasureData.Count;

        }
        public TreasureData GetTreasureData(string treasureID)
        {
            if (_treasureData == null)
            {
                Debug.LogError("Error");
            }
            // Direct indexer lookup, with no fallback for an unknown ID.
            return _treasureData[treasureID];
        }
        public void UpdateObject()
        {
        }
    }
}
