/*
 * Persists a list of pending buy requests to the NetworkSaveData file through the BaseDataObject
 * read and write helpers. A caller reads the saved instance, falls back to a new one if none was
 * read, and then calls Init. Init guarantees the list exists and registers the object with
 * StartSceneMonoFile.DataContr. AddData assumes Init has already run. Entries are found and
 * removed by their WebRequestId.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.DataManagement;
using Core.SceneConfigurator;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using Newtonsoft.Json;

namespace IAPSystem
{
    public class NetworkSaveData : BaseDataObject
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft serialize this private list, so it is kept in the save
        /// file.
        /// </summary>
        [JsonProperty]
        private List<NetworkBuyRequestDic> _dataForSendBuyToLocalServer;

        private void CheckForNull()
        {
            if (_dataForSendBuyToLocalServer == null)
            {
                _dataForSendBuyToLocalServer = new List<NetworkBuyRequestDic>();
            }
        }

        public void Init()
        {
            CheckForNull();
            StartSceneMonoFile.DataContr.Register(this);
        }

        public void AddData(NetworkBuyRequestDic data)
        {
            _dataForSendBuyToLocalServer.Add(data);
            CustomLogger.DebugLogger.Log(this,
                "AddData: " + _dataForSendBuyToLocalServer.Count);
        }

        private NetworkBuyRequestDic FindNetworkDic(int id)
        {
            // Returns the first entry whose WebRequestId equals id, or null. A WebRequestId that
            // was never assigned stays 0.
            return _dataForSendBuyToLocalServer
                .Select(networkDic => new { networkDic, networkDicId = networkDic.WebRequestId })
                .Where(a => a.networkDicId == id)
                .Select(a => a.networkDic)
                .FirstOrDefault();
        }

        public void RemoveData(int id)
        {
            var networkDic = FindNetworkDic(id);
            if (networkDic == null) return;
            // Only the first match is removed, so duplicates with the same id need one call each.
            _dataForSendBuyToLocalServer.Remove(networkDic);
            CustomLogger.DebugLogger.Log(this,
                "RemoveData: " + _dataForSendBuyToLocalServer.Count);
        }

        public List<NetworkBuyRequestDic> GetDataList()
        {
            CheckForNull();
            // Returns the live list, not a copy, so changes a caller makes alter what is saved.
            return _dataForSendBuyToLocalServer;
        }

        protected override string DataPath { get { return "NetworkSaveData"; } }

        public override void Write()
        {
            WriteDataToFile(DataPath);
        }

        public override BaseDataObject Read()
        {
            return ReadDataFromFile<NetworkSaveData>(DataPath);
        }
    }

    public class NetworkBuyRequestDic
    {
     public int WebRequestId;
        public Dictionary<string, string> RequestData;
    }
}
