/*
 * Quest-specific readers on top of JsonParserHelper, aimed at one quest node. GetDreamFromJson and
 * GetBonusFromJson take the node as a parameter that shadows the field, while GetRewardUnits uses
 * the field.
 */
using System.Collections.Generic;
using GameDataModel;
using LitJson;
using UnityEngine;

public class QuestJsonParserHelper : JsonParserHelper {

    public QuestJsonParserHelper(JsonData dataToSearch) {
        this.dataToSearch = dataToSearch;
    }

    /// <summary>
    /// A missing key is logged as an error and gives an empty list; an invalid value gives an empty
    /// list silently.
    /// </summary>
    public List<int> GetDreamFromJson(JsonData dataToSearch, string dreamKey) {
        List<int> dream = new List<int>();
        if (!dataToSearch.Keys.Contains(dreamKey)) {
            Debug.LogError("No KEY [" + dreamKey + "] in json data");
            return dream;
        }

        JsonData dream_raw = dataToSearch[dreamKey];
        if (isDataValid(dream_raw)) {
            dream = JsonMapper.ToObject<List<int>>(dream_raw.ToJson());
        }

        return dream;
    }

    /// <summary>
    /// Reads bonus.materials into a string-to-int map: {"materials":{"a":5}} gives a → 5. If a
    /// value fails to parse, the error is logged and the entries added before it remain.
    /// </summary>
    public DictString_Int GetBonusFromJson(JsonData dataToSearch, string bonusKey) {
        DictString_Int dict = new DictString_Int();
        JsonData bonus_raw = dataToSearch[bonusKey];
        if (isDataValid(bonus_raw)) {
            bonus_raw = bonus_raw["materials"];
            if (isDataValid(bonus_raw)) {
                try {
                    foreach (string key in bonus_raw.Keys) {
                        dict.Add(key, int.Parse(bonus_raw[key].ToString()));
                    }
                } catch {
                    Debug.LogError("Broken bonus" + bonus_raw.ToJson());
                }

            }
        }
        return dict;
    }

    /// <summary>
    /// Reads the parallel arrays sid, x and y under the key, so unit i gets SID sid[i] and grid
    /// position (x[i], y[i]); x and y must be at least as long as sid. A missing key, a null value,
    /// a missing sid or an invalid sid all give an empty list.
    /// </summary>
    public List<QuestData.RewardUnits> GetRewardUnits(string key) {
        List<QuestData.RewardUnits> data = new List<QuestData.RewardUnits>();

        if (!dataToSearch.Keys.Contains(key))
            return data;

        if (dataToSearch[key] == null)
            return data;

        if (!dataToSearch[key].Keys.Contains("sid"))
            return data;

        var sid_raw = dataToSearch[key]["sid"];

        if (!isDataValid(sid_raw))
            return data;

        for (int i = 0; i < sid_raw.Count; i++) {
            QuestData.RewardUnits unit = new QuestData.RewardUnits();
            unit.SID = int.Parse(sid_raw[i].ToString());

            var pojitionInGrid_X = int.Parse(dataToSearch[key]["x"][i].ToString());
            var pojitionInGrid_Y = int.Parse(dataToSearch[key]["y"][i].ToString());

            unit.positionInGrid = new Vector2(pojitionInGrid_X, pojitionInGrid_Y);

            data.Add(unit);
        }

        return data;
    }
}
