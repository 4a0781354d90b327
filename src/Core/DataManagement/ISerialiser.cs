/*
 * Generic contract to save data of type T to a file path and to read it back.
 */
namespace Core.DataManagement
{
    public interface ISerialiser
    {
        void Serialize<T>(string fullPath, T sourceData);
        T DeSerialize<T>(string fullPath);
    }
}
