/*
 * Turns the quest JSON, an object keyed by quest ID, into an array of QuestData sorted by ID. For
 * each enabled quest it reads header fields through a QuestJsonParserHelper aimed at that quest
 * node, then builds the missions from the missions child with one helper per mission and sorts
 * them by mission ID. GetSearchParameters adds each mission's flist and map data. The root must
 * pass isDataValid, or null is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using LitJson;
using UnityEngine;

public class QuestDataJsonParser : IQuestDataParser {
    /// <summary>
    /// Root object whose keys are quest IDs as strings.
    /// </summary>
    private JsonData questsJsonData;

    public QuestDataJsonParser(JsonData jsonData) {
        this.questsJsonData = jsonData;
    }

    public QuestData[] GetQuestData() {
        // Starts as an empty array (new Int32() is 0) and grows by one for each accepted quest.
        QuestData[] questData = new QuestData[new Int32()];
        QuestJsonParserHelper jsonHelper = new QuestJsonParserHelper(questsJsonData);
        // A null, empty-text or empty root returns null instead of an empty array.
        if (!jsonHelper.isDataValid(questsJsonData))
            return null;

        foreach (string questID in questsJsonData.Keys) { //All quests by Ids
            JsonData questData_raw = questsJsonData[questID];
            jsonHelper = new QuestJsonParserHelper(questData_raw);
            // Keeps a quest only when enable is the text "1"; any other text skips it.
            bool validData = questData_raw["enable"].ToString() == "1" ? true : false;
            if (!validData)
                continue;

            QuestData currentQuest = new QuestData();
            // The quest ID comes from the object key, not from a field inside the quest.
            currentQuest.ID = int.Parse(questID);
            currentQuest.title = jsonHelper.GetStringFromJson("title");
            currentQuest.description = jsonHelper.GetStringFromJson("description");
            currentQuest.parentID = jsonHelper.GetIntFromJson("parent");
            currentQuest.character = jsonHelper.GetIntFromJson("character");
            currentQuest.chapter = jsonHelper.GetIntFromJson("chapter");
            currentQuest.update = jsonHelper.GetStringFromJson("update");
            // dream and bonus are read from the raw node passed in, while the other getters use
            // the helper's own node; here both are the same quest.
            currentQuest.dream = jsonHelper.GetDreamFromJson(questData_raw, "dream");
            currentQuest.bonus = jsonHelper.GetBonusFromJson(questData_raw, "bonus");
            currentQuest.type = jsonHelper.GetIntFromJson("type");
            currentQuest.rewardUnits = jsonHelper.GetRewardUnits("rewardUnits");
            currentQuest.missions = new List<QuestData.MissionData>();

            // The helper is re-aimed at the missions node so isDataValid can test it. A null or
            // empty missions node leaves the list empty and logs a warning.
            JsonData missions_raw = questData_raw["missions"];
            jsonHelper = new QuestJsonParserHelper(missions_raw);
            // Holds the previous mission ID, so only two missions next to each other in key order
            // are flagged for sharing an ID.
            int prev_ID = -1;

            if (jsonHelper.isDataValid(missions_raw)) {
                foreach (string missionID in missions_raw.Keys) { //All missions by Ids
                    QuestJsonParserHelper missionPerser = new QuestJsonParserHelper(missions_raw[missionID]);
                    QuestData.MissionData missionData = new QuestData.MissionData();
                    // The mission ID comes from the ID field, not from the key, and a missing ID
                    // gives 0.
                    missionData.ID = missionPerser.GetIntFromJson("ID");
                    if (prev_ID == missionData.ID)
                        Debug.LogError("Check mission " + missionData.ID + " in Quest " + currentQuest.ID);
                    prev_ID = missionData.ID;
                    missionData.title = missionPerser.GetStringFromJson("title");
                    missionData.description = missionPerser.GetStringFromJson("description");
                    missionData.mis_controller = missionPerser.GetStringFromJson("controller");
                    missionData.mis_event = missionPerser.GetStringFromJson("event");
                    missionData.need = missionPerser.GetIntFromJson("need");
                    missionData.skip = missionPerser.GetIntFromJson("skip");
                    missionData.no_skip = missionPerser.GetIntFromJson("noskip");
                    missionData.find = missionPerser.GetIntFromJson("find");
                    missionData.ontype = missionPerser.GetIntFromJson("ontype");
                    missionData.score = missionPerser.GetIntFromJson("score");
                    missionData.target = missionPerser.GetListIntFromJson("target");
                    missionData.map = missionPerser.GetListIntFromJson("map");
                    // Any failure in the search parameters is printed to the console and rethrown,
                    // which ends the whole parse.
                    try {
                        missionData.searchParameters = GetSearchParameters(missions_raw[missionID]);
                    } catch (Exception e) {
                        System.Console.WriteLine(e);
                        throw;
                    }


                    currentQuest.missions.Add(missionData);
                }
                // Missions are kept sorted ascending by ID: IDs read in the order 3, 1, 2 end up
                // as 1, 2, 3.
                currentQuest.missions = currentQuest.missions.OrderBy(mis => mis.ID).ToList();
            } else {
                Debug.LogWarning("In quest " + questID + " missions is null ");
            }

            // Grows the array by one slot per quest, copying it each time.
            Array.Resize(ref questData, questData.Length + 1);
            questData[questData.Length - 1] = currentQuest;
        }
        // The final order is by quest ID, whatever the JSON key order was.
        questData = questData.OrderBy(i => i.ID).ToArray();
        return questData;
    }

    /// <summary>
    /// Builds a QuestSearchParameter from a mission node. A missing flist or map gives an empty
    /// list, and the result is never null.
    /// </summary>
    public QuestSearchParameter GetSearchParameters(JsonData currentData) {
        QuestSearchParameter parameter = null;
        List<SearchParameter> list = new List<SearchParameter>();
        List<FTargetInWorld> targetInWorld = new List<FTargetInWorld>();

        if (currentData != null && currentData.Keys.Contains("flist") && currentData["flist"] != null && currentData["flist"].IsObject) {
            // f, obj and t are parallel arrays read by position, and the count comes from f, so
            // obj and t need at least as many items. For example, f [2], obj [15] and t ["x"] give
            // one parameter with condition 2, target 15 and additional "x".
            for (int i = 0; i < currentData["flist"]["f"].Count; i++) {
                SearchParameter p = new SearchParameter();
                p.condition = int.Parse(currentData["flist"]["f"][i].ToString());
                p.target = int.Parse(currentData["flist"]["obj"][i].ToString());
                p.additional = currentData["flist"]["t"][i].ToString();

                list.Add(p);
            }
        }

        if (currentData != null && currentData.Keys.Contains("map") && currentData["map"] != null) {
            // Each map entry becomes a target with only Target set. The same map array also fills
            // MissionData.map.
            for (int i = 0; i < currentData["map"].Count; i++) {
                FTargetInWorld t = new FTargetInWorld();
                t.Target = int.Parse(currentData["map"][i].ToString());

                targetInWorld.Add(t);
            }
        }

        parameter = new QuestSearchParameter(list, targetInWorld);

        return parameter;
    }
}
