/*
 * A serializable dictionary of CollectionData keyed by collection ID, declared as a concrete
 * non-generic type.
 */
using System;

namespace GameDataModel
{
    [Serializable]
    public class CollectionDataCollection : SerializableDictionary<int, CollectionData>
    {
    }
}
