/*
 * A serializable dictionary of crafting records keyed by integer ID, declared as a concrete
 * non-generic type.
 */
using GameDataModel;
using System;

[Serializable]
public class CraftingDataCollection : SerializableDictionary<int, CraftingData>
{

}
