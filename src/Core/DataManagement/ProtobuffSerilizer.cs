/*
 * Implements ISerialiser without touching any file: Serialize only logs fullPath to the Unity
 * console, and DeSerialize returns default(T), so anything read through it comes back null or
 * zero.
 */
using Google.Protobuf;
using UnityEngine;

namespace Core.DataManagement
{
    public class ProtobuffSerilizer : ISerialiser
    {
        private delegate MessageParser GetParser();

        public ProtobuffSerilizer()
        {

        }

        public void Serialize<T>(string fullPath, T sourceData)
        {
            Debug.Log("fullPath:"+fullPath);
        }


        public T DeSerialize<T>(string fullPath)
        {
            T data = default(T);
            return data;
        }
    }
}
