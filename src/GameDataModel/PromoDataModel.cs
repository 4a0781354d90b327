/*
 * ScriptableObject holding the parsed promo actions. Create, run from the context menu, reloads
 * the game JSON from Resources, passes its actions node to PromoDataJsonParser and stores the
 * sorted result in _salesData. The count, Contains and lookup methods all scan that array linearly
 * by ID, so Create must run before them. Some elements may be PremiumActionData, depending on each
 * entry's type.
 */
using UnityEngine;
using CustomLogger;

namespace GameDataModel
{
    public class PromoDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public ActionData[] _salesData;
        private LitJson.JsonData jsonData;

        public int GetCount()
        {
            return _salesData.Length;
        }

        public bool Contains(string saleId)
        {
            for (int i = 0; i < _salesData.Length; i++)
            {
                if (saleId == _salesData[i].ID) return true;
            }
            return false;
        }

        public ActionData GetSaleData(string saleId)
        {
            for (int i = 0; i < _salesData.Length; i++)
            {
                // The first entry with a matching ID is returned.
                if (saleId == _salesData[i].ID) return _salesData[i];
            }
            Debug.LogError("Empty data with " + saleId);
            // An unknown ID yields a fresh ActionData with null dictionaries instead of null.
            return new ActionData();
        }

        public bool HaveAdditionalBonus(string saleId)
        {
            // Returns false for every ID.
            return false;
        }

        [ContextMenu(Consts.Names.LOAD_DATA)]
        public void Create()
        {             
            ReloadJson();
            PromoDataJsonParser parser = new PromoDataJsonParser(jsonData[Consts.JSON.ACTIONS]);
            // When the parser rejects the data this stores null, and a bad entry makes the parser
            // throw, leaving the previous array in place.
            _salesData = parser.GetActionsData();
        }

        public void ReloadJson()
        {
            string path = "dataJSON/" + Consts.Names.JSON_NAME_GAME;
            string json = ReadFromResources(path);
            jsonData = LitJson.JsonMapper.ToObject(json);
        }

        string ReadFromResources(string path)
        {
            TextAsset tAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
            System.IO.MemoryStream stream = new System.IO.MemoryStream(tAsset.bytes);
            System.IO.StreamReader tr = new System.IO.StreamReader(stream);
            string dataToParse = string.Empty;

            // Line breaks are dropped, so lines are joined directly before parsing.
            while (!tr.EndOfStream)
            {
                dataToParse += tr.ReadLine();
            }

            tr.Close();

            return dataToParse;
        }

        [ContextMenu(Consts.Names.TEST)]
        public void TestSalesData()
        {
            var sale = GetSaleData("1");
            // Logs the item count of the action with ID "1".
            var count = sale.items.Count;
            Debug.Log(count);
        }

        public void UpdateObject() { }
    }
}
