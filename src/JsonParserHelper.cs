/*
 * Base class for the JSON readers. Each subclass constructor sets dataToSearch to one LitJson
 * node, and the getters pull typed values out of that node by key. The scalar and collection
 * getters share the IsDataToSearchValid guard and fall back to empty or zero when a key is
 * missing, null or has empty text; GetIntFromJson and GetBoolFromJson are built on
 * GetStringFromJson. GetDevelFromJson and GetListDictIntFromJson walk nested objects whose keys
 * are parsed as ints, and isDataValid checks a whole node before a parser iterates it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameDataModel;
using LitJson;

public abstract class JsonParserHelper {
    /// <summary>
    /// The node every keyed getter reads. It must be set, and must be a JSON object, before any
    /// getter runs, because each one reads its Keys or indexes it.
    /// </summary>
    public JsonData dataToSearch;

    /// <summary>
    /// Builds DevelData from the devel node. The obj and req children are required; rew and craft
    /// are optional. Returns null when devel is absent or has empty text.
    /// </summary>
    public virtual DevelData GetDevelFromJson() {
        if (!IsDataToSearchValid("devel"))
            return null;

        DevelData devel = new DevelData();

        devel.Obj = new List<DictInt_Int>();
        // Each obj child becomes one dictionary: {"0":{"12":3}} yields a single entry mapping 12
        // to 3. The child keys are not stored, and the list follows the order that Keys yields.
        foreach (string objKey in dataToSearch["devel"]["obj"].Keys) {
            DictInt_Int objint = new DictInt_Int();
            foreach (string unitId in dataToSearch["devel"]["obj"][objKey].Keys) {
                objint.Add(
                    int.Parse(unitId),
                    int.Parse(dataToSearch["devel"]["obj"][objKey][unitId].ToString()));
            }
            devel.Obj.Add(objint);
        }

        devel.Req = new List<Require>();

        // Each req entry is re-serialized and mapped onto Require by JsonMapper. An entry that
        // fails is logged and skipped, so Req can hold fewer items than the JSON does.
        foreach (string reqKey in dataToSearch["devel"]["req"].Keys) {
            try {
                string reqJson = dataToSearch["devel"]["req"][reqKey].ToJson();
                Require prerequir = JsonMapper.ToObject<Require>(reqJson);

                devel.Req.Add(prerequir);
            } catch (Exception e) {
                UnityEngine.Debug.LogError(new StringBuilder("Something go Wrong: ").Append(e.Message));
            }
        }

        devel.Rew = new List<DictInt_Int>();
        // Without a rew key the list stays empty rather than null.
        if (dataToSearch["devel"].Keys.Contains("rew")) {
            foreach (string rewKey in dataToSearch["devel"]["rew"].Keys) {
                DictInt_Int rew = new DictInt_Int();
                foreach (string sid in dataToSearch["devel"]["rew"][rewKey].Keys) {//sid
                    rew.Add(int.Parse(sid), int.Parse(dataToSearch["devel"]["rew"][rewKey][sid].ToString()));
                }
                devel.Rew.Add(rew);
            }
        }

        // Craft stays null when the key is missing. Each value may be an array indexed by position
        // or an object keyed by SID: [5,7] gives {0:5, 1:7}, and {"9":2} gives {9:2}.
        if (dataToSearch["devel"].Keys.Contains("craft")) {
            devel.Craft = new DictInt_DictIntInt();

            foreach (string itemSid in dataToSearch["devel"]["craft"].Keys) {
                DictInt_Int reqByLevel = new DictInt_Int();
                if (dataToSearch["devel"]["craft"][itemSid].IsArray) {
                    for (int i = 0; i < dataToSearch["devel"]["craft"][itemSid].Count; i++) {
                        reqByLevel.Add(i, int.Parse(dataToSearch["devel"]["craft"][itemSid][i].ToString()));
                    }
                } else {
                    foreach (string reqSid in dataToSearch["devel"]["craft"][itemSid].Keys) {//sid
                        reqByLevel.Add(int.Parse(reqSid), int.Parse(dataToSearch["devel"]["craft"][itemSid][reqSid].ToString()));
                    }
                }
                devel.Craft.Add(int.Parse(itemSid), reqByLevel);
            }
        }

        return devel;
    }

    /// <summary>
    /// Returns the node's text via ToString, or string.Empty when the key fails the validity check.
    /// </summary>
    public virtual string GetStringFromJson(string key) {
        if (!IsDataToSearchValid(key))
            return string.Empty;

        return dataToSearch[key].ToString();
    }

    /// <summary>
    /// Maps h to y and w to x, and returns null when there is no area key.
    /// </summary>
    public virtual Area GetArea() {
        if (!IsDataToSearchValid("area"))
            return null;

        Area area = new Area();
        area.y = int.Parse(dataToSearch["area"]["h"].ToString());
        area.x = int.Parse(dataToSearch["area"]["w"].ToString());
        return area;
    }

    /// <summary>
    /// True for any nonzero integer. A missing key gives false, and a non-numeric value throws from
    /// int.Parse.
    /// </summary>
    public virtual bool GetBoolFromJson(string key) {
        if (!IsDataToSearchValid(key))
            return false;

        return !GetIntFromJson(key).Equals(0);
    }

    /// <summary>
    /// An empty string means 0; anything else goes to int.Parse, so "3" gives 3 and "abc" throws
    /// FormatException.
    /// </summary>
    public virtual int GetIntFromJson(string key) {
        if (GetStringFromJson(key) == string.Empty)
            return 0;

        return int.Parse(GetStringFromJson(key));
    }

    /// <summary>
    /// Works like GetIntFromJson but unsigned, so negative text makes uint.Parse throw.
    /// </summary>
    public virtual uint GetUIntFromJson(string key) {
        if (GetStringFromJson(key) == string.Empty)
            return 0;

        return uint.Parse(GetStringFromJson(key));
    }

    /// <summary>
    /// Deserializes the node into a list of strings. A missing key yields an empty list, never
    /// null.
    /// </summary>
    public virtual List<string> GetListStringFromJson(string key) {
        List<string> listToReturn = new List<string>();

        if (IsDataToSearchValid(key))
            listToReturn = JsonMapper.ToObject<List<string>>(dataToSearch[key].ToJson());

        return listToReturn;
    }

    public virtual List<int> GetListIntFromJson(string key) {
        List<int> listToReturn = new List<int>();

        if (IsDataToSearchValid(key))
            listToReturn = JsonMapper.ToObject<List<int>>(dataToSearch[key].ToJson());

        return listToReturn;
    }

    public virtual SerializableDictionaryStrStr GetDictStringFromJson(string key) {
        SerializableDictionaryStrStr dictToReturn = new SerializableDictionaryStrStr();

        if (IsDataToSearchValid(key))
            dictToReturn = JsonMapper.ToObject<SerializableDictionaryStrStr>(dataToSearch[key].ToJson());

        return dictToReturn;
    }

    /// <summary>
    /// Accepts either form. An array is handed to JsonMapper as is; an object is read key by key
    /// with both key and value parsed as ints, so {"4":10} gives {4:10}. A missing key yields an
    /// empty dictionary.
    /// </summary>
    public virtual DictInt_Int GetDictIntFromJson(string key) {
        DictInt_Int dictToReturn = new DictInt_Int();

        if (IsDataToSearchValid(key)) {
            if (dataToSearch[key].IsArray) {
                dictToReturn = JsonMapper.ToObject<DictInt_Int>(dataToSearch[key].ToJson());
            } else {
                foreach (string itemId in dataToSearch[key].Keys)
                    dictToReturn.Add(int.Parse(itemId), int.Parse(dataToSearch[key][itemId].ToString()));
            }
        }
        return dictToReturn;
    }

    /// <summary>
    /// Runs no validity check: keyToSearch must exist, and each child must be an object of int keys
    /// to int values, the same shape as devel.obj.
    /// </summary>
    public virtual List<DictInt_Int> GetListDictIntFromJson(string keyToSearch) {
        List<DictInt_Int> listToReturn = new List<DictInt_Int>();

        foreach (string objKey in dataToSearch[keyToSearch].Keys) {
            DictInt_Int objint = new DictInt_Int();
            foreach (string unitId in dataToSearch[keyToSearch][objKey].Keys) {
                objint.Add(
                    int.Parse(unitId),
                    int.Parse(dataToSearch[keyToSearch][objKey][unitId].ToString()));
            }
            listToReturn.Add(objint);
        }

        return listToReturn;
    }

    /// <summary>
    /// Works like GetDictIntFromJson, except that keys stay strings and only values are parsed.
    /// </summary>
    public virtual DictString_Int GetDictString_IntFromJson(string key) {
        DictString_Int dictToReturn = new DictString_Int();
        if (IsDataToSearchValid(key)) {
            if (dataToSearch[key].IsArray) {
                dictToReturn = JsonMapper.ToObject<DictString_Int>(dataToSearch[key].ToJson());
            } else {
                foreach (string itemId in dataToSearch[key].Keys)
                    dictToReturn.Add(itemId, int.Parse(dataToSearch[key][itemId].ToString()));
            }
        }
        return dictToReturn;
    }

    /// <summary>
    /// Converts the given data node rather than the helper's own dataToSearch.
    /// </summary>
    public DictInt_Int GetDictIntFromJson(JsonData data) {
        // data must be non-null; no key or emptiness check is done.
        DictInt_Int dictToReturn = new DictInt_Int();

        if (data.IsArray) {
            dictToReturn = JsonMapper.ToObject<DictInt_Int>(data.ToJson());
        } else {
            foreach (string itemId in data.Keys)
                dictToReturn.Add(int.Parse(itemId), int.Parse(data[itemId].ToString()));
        }

        return dictToReturn;
    }

    /// <summary>
    /// True only when the key exists, its value is non-null and its text is non-empty. So "" and a
    /// missing key both count as absent, while "0" counts as present.
    /// </summary>
    protected bool IsDataToSearchValid(string key) {
        if (!dataToSearch.Keys.Contains(key))
            return false;

        if (dataToSearch[key] == null)
            return false;

        if (!string.IsNullOrEmpty(dataToSearch[key].ToString()))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Logs and returns false for a null node, empty text or a zero-count node; {} fails on Count.
    /// The parsers call this on their root before iterating its Keys.
    /// </summary>
    public bool isDataValid(JsonData data) {
        bool result = true;
        if (data == null) {
            UnityEngine.Debug.LogError("JSON is null");
            result = false;
        } else if (data.ToString() == string.Empty) {
            UnityEngine.Debug.LogError("JSON is empty string");
            result = false;
        } else if (data.Count == 0) {
            UnityEngine.Debug.LogError("JSON is empty");
            result = false;
        }

        return result;
    }
}
