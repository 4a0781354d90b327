using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Core.DataManagement
{
    /// <summary>
    /// Keeps the data objects that save themselves to files (NetworkSaveData...) and writes them all
    /// at once, when the app is paused (StartSceneMonoFile). Their files live under GetPathForData.
    /// </summary>
    public class DataController
    {
        private const string DataFolderName = "Data";

        private readonly List<IData> _registeredData = new List<IData>();

        /// <summary>
        /// The folder of the data files, under the app's persistent data; it may not exist yet.
        /// </summary>
        public static string GetPathForData()
        {
            return Path.Combine(Application.persistentDataPath, DataFolderName);
        }

        /// <summary>
        /// An object registered twice is still written once.
        /// </summary>
        public void Register(IData data)
        {
            if (!_registeredData.Contains(data))
            {
                _registeredData.Add(data);
            }
        }

        public void WriteAll()
        {
            foreach (var data in _registeredData)
            {
                data.Write();
            }
        }
    }
}
