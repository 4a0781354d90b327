using System;
using System.Collections.Generic;

/// <summary>
/// Base of the data tables' dictionaries (XDataCollection, DictInt_Int and the like). It is a plain
/// Dictionary, so LitJson (non-generic IDictionary), Newtonsoft and the asset loader can fill it, and
/// a concrete subclass per key/value pair keeps it a serializable field type of a ScriptableObject.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
