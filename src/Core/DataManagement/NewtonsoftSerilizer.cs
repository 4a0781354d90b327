/*
 * Stores objects as JSON text through JsonConvert. Serialize creates or overwrites the file at
 * fullPath with the JSON followed by a line break. DeSerialize reads the whole file back; when the
 * file is missing it logs a warning and returns default(T), which is null for reference types.
 */
using System.IO;
using CustomLogger;
using Newtonsoft.Json;

namespace Core.DataManagement
{
    public class NewtonsoftSerilizer : ISerialiser
    {
        public NewtonsoftSerilizer()
        {
        }

        public void Serialize<T>(string fullPath, T sourceData)
        {		
            string json = JsonConvert.SerializeObject(sourceData);

            // A StreamWriter opened with only a path truncates an existing file rather than
            // appending to it.
            using (StreamWriter sw = new StreamWriter(fullPath))
            {
                sw.WriteLine(json);
                sw.Close();
            }
        }


        public T DeSerialize<T>(string fullPath)
        {
            T data = default(T);
            bool fileNotExists = File.Exists(fullPath) == false;
            if (fileNotExists)
            {
                DebugLogger.Warning(this, " fileNotExists:" + fullPath, LogColor.orange);
                return data;
            }
			
            string json = File.ReadAllText(fullPath);
            data= JsonConvert.DeserializeObject<T>(json);
			
            return data;
        }

		
    }
}
