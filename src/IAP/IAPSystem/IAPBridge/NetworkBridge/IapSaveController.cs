using System.Collections.Generic;
using IAPSystem;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    /// <summary>
    /// Сохранение данных о покупках
    /// </summary>
    public class IapSaveController : IIapSaveController
    {
        private readonly NetworkSaveData _saveData;

        /// <summary>
        /// Saved purchase requests that are kept until the server has confirmed them.
        /// </summary>
        public IapSaveController()
        {
            _saveData = new NetworkSaveData();
            // Read is an instance method, so a throwaway instance is needed to load the stored
            // copy, which then replaces it.
            _saveData = (NetworkSaveData)_saveData.Read();
            // Read can return null, for example when nothing has been saved yet; an empty store is
            // used then.
            _saveData = _saveData ?? new NetworkSaveData();
            // Init must run before AddData, because it creates the list that AddData appends to.
            _saveData.Init();
        }

        /// <summary>
        /// Добавляет данные которые будут использоваться для отправки информации в сеть
        /// </summary>
        /// <param name="requestData">
        /// Данные запроса о покупке
        /// </param>
        public void AddSaveData(Dictionary<string, string> requestData)
        {
            var networkBuyRequestDic = new NetworkBuyRequestDic
            {
                RequestData = requestData
            };

            _saveData.AddData(networkBuyRequestDic);
        }

        /// <summary>
        /// Список данных о покупках добавленных в AddSaveData()
        /// </summary>
        /// <returns></returns>
        public List<NetworkBuyRequestDic> GetDataList()
        {
            return _saveData.GetDataList();
        }

        /// <summary>
        /// Удаление данных о покупках
        /// </summary>
        /// <param name="id">Уникальный идентификатор покупки</param>
        public void Remove(int id)
        {
            // Unknown ids are ignored, and only the first matching entry is removed.
            _saveData.RemoveData(id);
        }
    }
}
