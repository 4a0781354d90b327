/*
 * Helper aimed at one controller node. GetItems reads an event child, which must be an object,
 * into a QuestEventData whose values are parsed as quest IDs in key order. The child's own keys
 * are discarded.
 */
using LitJson;
using GameDataModel;

public class QuestIndexJsonParserHelper : JsonParserHelper {

    public QuestIndexJsonParserHelper(JsonData dataToSearch) {
        this.dataToSearch = dataToSearch;
    }

    public QuestEventData GetItems(string _event) {
        QuestEventData data = new QuestEventData();
        string __event = _event;
        data._event = __event;
        data.qIds = new int[dataToSearch[__event].Count];
        int qInd = 0;
        foreach (string qID in dataToSearch[__event].Keys) {
            int id = int.Parse(dataToSearch[__event][qID].ToString());
            data.qIds[qInd] = id;
            qInd++;
        }

        return data;
    }
}
