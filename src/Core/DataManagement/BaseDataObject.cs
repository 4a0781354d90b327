/*
 * Persists an object to a file under the folder returned by DataController.GetPathForData.
 * Subclasses implement Write and Read by calling WriteDataToFile or ReadDataFromFile with a
 * relative file name. Both helpers combine that name with the folder, create the folder if it is
 * missing, and pass the full path to StartSceneMonoFile.SerializedController. That static is set
 * in StartSceneMonoFile.Awake, so that Awake must run before any read or write.
 */
using System.IO;
using Core.SceneConfigurator;
using UnityEngine;

namespace Core.DataManagement
{
    public abstract class BaseDataObject : IData
    {
        protected abstract string DataPath { get; }

        public abstract void Write();
        
        public abstract BaseDataObject Read();

        protected void WriteDataToFile(string filePath)
        {
            string folderPath = DataController.GetPathForData();
            string fullPath = Path.Combine(folderPath, filePath);
            
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);    
            }
            
            // Passes this as the source, so the serializer receives the concrete subclass
            // instance.
            StartSceneMonoFile.SerializedController.Serialize(fullPath, this);
        }

        protected T ReadDataFromFile<T>(string filePath) where T  : IData
        {
            string folderPath = DataController.GetPathForData();
            string fullPath = Path.Combine(folderPath, filePath);
            
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);    
            }

            T data = StartSceneMonoFile.SerializedController.DeSerialize<T>(fullPath);

            return data;
        }
    }
}
