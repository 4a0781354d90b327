/*
 * Builds the quest index. The root maps controller IDs to objects whose keys are event names, and
 * each event lists quest IDs. One QuestIndexData is produced per controller and one QuestEventData
 * per event, in key order; an invalid root gives null.
 */
using GameDataModel;
using LitJson;

public class QuestIndexDataParser {
    private JsonData qiJsonData;

    public QuestIndexDataParser(JsonData jsonData) {
        qiJsonData = jsonData;
    }

    public QuestIndexData[] GetQuestIndexData() {
        // The outer and event arrays are sized from node Count, so the cInd and eInd counters fill
        // each slot exactly once.
        QuestIndexData[] data = new QuestIndexData[qiJsonData.Count];
        QuestIndexJsonParserHelper jsonHelper = new QuestIndexJsonParserHelper(qiJsonData);
        if (!jsonHelper.isDataValid(qiJsonData))
            return null;

        int cInd = 0;
        foreach (string controllerID in qiJsonData.Keys) {
            JsonData question_raw = qiJsonData[controllerID];
            QuestIndexData qid = new QuestIndexData() {
                controllerID = controllerID,
                eventsData = new QuestEventData[question_raw.Count]
            };

            int eInd = 0;
            foreach (string eventID in question_raw.Keys) {
                // A new helper per event is aimed at the controller node, because GetItems looks
                // the event up by key in that node.
                jsonHelper = new QuestIndexJsonParserHelper(question_raw);
                qid.eventsData[eInd] = jsonHelper.GetItems(eventID);
                eInd++;
            }

            data[cInd] = qid;
            cInd++;
        }

        return data;
    }
}
