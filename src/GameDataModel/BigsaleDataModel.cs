/*
 * ScriptableObject holding the parsed big-sale array. Create, run from the context menu, reloads
 * the game JSON from Resources, hands its "bigsale" node to BigsaleDataJsonParser and stores the
 * result in _bigsaleData. The count, Contains and lookup methods all read that array, so it has to
 * be filled first. Lookups are linear scans comparing IDs with ==.
 */
using UnityEngine;
using LitJson;
using System.IO;
using CustomLogger;

namespace GameDataModel
{
    public class BigsaleDataModel : ScriptableObject,IUpdatebleScriptableObject
    {
        public BigsaleData[] _bigsaleData;
        private JsonData jsonData;

        public int GetCount()
        {
            return _bigsaleData.Length;
        }

        public bool Contains(string saleId)
        {
            for (int i = 0; i < _bigsaleData.Length; i++)
            {
                if (saleId == _bigsaleData[i].ID) return true;
            }
            return false;
        }

        public BigsaleData GetBigsaleData(string saleId)
        {
            for (int i = 0; i < _bigsaleData.Length; i++)
            {
                // The first entry with a matching ID wins.
                if (saleId == _bigsaleData[i].ID) return _bigsaleData[i];
            }
            Debug.LogError("Empty data with" + saleId);
            // An unknown ID yields a fresh BigsaleData rather than null; its items list is null
            // and its numbers are zero.
            return new BigsaleData();
        }

        public bool HaveAdditionakBonus(string saleId)
        {
            // Returns false for every ID.
            return false;
        }

        [ContextMenu(Consts.Names.LOAD_DATA)]
        public void Create()
        {             
            ReloadJson();
            BigsaleDataJsonParser parser = new BigsaleDataJsonParser(jsonData["bigsale"]);
            // When the parser rejects the data, this stores null.
            _bigsaleData = parser.GetBigsaleData();
        }

        public void ReloadJson()
        {
            string path = "dataJSON/" + Consts.Names.JSON_NAME_GAME;
            string json = ReadFromResources(path);
            jsonData = JsonMapper.ToObject(json);
        }

        string ReadFromResources(string path)
        {
            TextAsset tAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
            MemoryStream stream = new MemoryStream(tAsset.bytes);
            StreamReader tr = new StreamReader(stream);
            string dataToParse = string.Empty;

            // ReadLine drops the line breaks, so the lines are joined with no separator before
            // JsonMapper parses the text.
            while (!tr.EndOfStream)
            {
                dataToParse += tr.ReadLine();
            }

            tr.Close();

            return dataToParse;
        }

        [ContextMenu(Consts.Names.TEST)]
        public void TestBigsaleData()
        {
            var bi = GetBigsaleData("1");
            // Reads the sale with ID "1" and logs how many items it has.
            var count = bi.items.Count;
            Debug.Log(count);
        }

        public void UpdateObject() { }
    }
}
