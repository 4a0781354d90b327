namespace Core.DataManagement
{
    /// <summary>
    /// The serializer the data objects go through (StartSceneMonoFile.SerializedController): JSON
    /// files by NewtonsoftSerilizer.
    /// </summary>
    public class SerializedController : ISerialiser
    {
        private readonly ISerialiser _serialiser = new NewtonsoftSerilizer();

        public void Serialize<T>(string fullPath, T sourceData)
        {
            _serialiser.Serialize(fullPath, sourceData);
        }

        public T DeSerialize<T>(string fullPath)
        {
            return _serialiser.DeSerialize<T>(fullPath);
        }
    }
}
