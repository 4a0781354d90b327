/*
 * Reads a devel node into RetentionDevelData. It follows the same steps as
 * JsonParserHelper.GetDevelFromJson for obj and req, but maps req onto RetentionRequire and reads
 * no rew or craft.
 */
using System.Collections.Generic;
using GameDataModel;
using LitJson;

public class RetentionJsonParserHelper : JsonParserHelper {

    public RetentionJsonParserHelper(JsonData dataToSearch) {
        this.dataToSearch = dataToSearch;
    }

    /// <summary>
    /// Returns null when devel is missing or has empty text; obj and req must both exist under it.
    /// </summary>
    public virtual RetentionDevelData GetRetentionDevelFromJson() {
        if (!IsDataToSearchValid("devel"))
            return null;

        RetentionDevelData devel = new RetentionDevelData();

        devel.Obj = new List<DictInt_Int>();
        // Each obj child becomes one int-to-int dictionary in Obj: {"a":{"7":1}} gives an entry
        // mapping 7 to 1.
        foreach (string objKey in dataToSearch["devel"]["obj"].Keys) {
            DictInt_Int objint = new DictInt_Int();
            foreach (string unitId in dataToSearch["devel"]["obj"][objKey].Keys) {
                objint.Add(
                    int.Parse(unitId),
                    int.Parse(dataToSearch["devel"]["obj"][objKey][unitId].ToString()));
            }
            devel.Obj.Add(objint);
        }

        devel.Req = new List<RetentionRequire>();

        // An entry that fails to map onto RetentionRequire is logged without details and skipped.
        foreach (string reqKey in dataToSearch["devel"]["req"].Keys) {
            try {
                string reqJson = dataToSearch["devel"]["req"][reqKey].ToJson();
                RetentionRequire prerequir = JsonMapper.ToObject<RetentionRequire>(reqJson);

                devel.Req.Add(prerequir);
            } catch {
                UnityEngine.Debug.LogError("Something go Wrong");
            }
        }
        return devel;
    }
}
