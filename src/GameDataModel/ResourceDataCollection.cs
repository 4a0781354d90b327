/*
 * Declares a serializable int-keyed dictionary of resource records, which ResourcesDataParser
 * fills keyed by item ID.
 */
using System;
using LitJson;

namespace GameDataModel {
    [Serializable]
    public class ResourceDataCollection : SerializableDictionary<int, ResourceData> {}
}
