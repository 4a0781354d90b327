/*
 * A serializable dictionary of CutScenesData keyed by cut-scene ID, declared as a concrete
 * non-generic type.
 */
using System;

namespace GameDataModel
{
    [Serializable]
    public class CutScenesDataCollection : SerializableDictionary<int, CutScenesData>
    {
    }
}
