/*
 * Choice of serializer: none, protobuf or Newtonsoft JSON, marked Serializable.
 */
using System;


namespace Core.SceneConfigurator
{
    [Serializable]
    public enum SerializableType
    {
        None,
        Protobuf,
        Newtonsoft
    }
}
