/*
 * Builds a sorted ActionData array from a JSON object of promo actions keyed by ID. Entries that
 * are disabled or of type 7 are skipped. Type 2 creates a PremiumActionData, and types 0, 1 and 2
 * map to Promo, Unique and Premium. A PromoDataJsonParserHelper is rebuilt over each entry and
 * then over its unlock block. Any failure inside an entry is rethrown as a new exception naming
 * the action ID, and null comes back when the root fails validation.
 */
using System.Linq;
using GameDataModel;
using LitJson;

public class PromoDataJsonParser
{
    private JsonData actionsJsonData;

    public PromoDataJsonParser(JsonData jsonData)
    {
        actionsJsonData = jsonData;
    }

    public ActionData[] GetActionsData()
    {
        // Starts empty and grows by one slot per kept action through Array.Resize.
        ActionData[] actionsData = new ActionData[0];
        PromoDataJsonParserHelper helper = new PromoDataJsonParserHelper(actionsJsonData);
        if (!helper.isDataValid(actionsJsonData)) {
            return null;
        }

        foreach (string key in actionsJsonData.Keys)
        {
            try {
                var obj = actionsJsonData[key];
                helper = new PromoDataJsonParserHelper(obj);
            
                var enabled = obj[Consts.JSON.ENABLED].ToString() == "1" ? true : false;
                // Type 7 entries are left out even when enabled.
                if (!enabled || helper.GetIntFromJson(Consts.JSON.TYPE) == 7) continue;

                // The subtype is chosen by type: 2 gives PremiumActionData, while 0, 1 or any
                // other kept type gives plain ActionData.
                ActionData action = helper.GetIntFromJson(Consts.JSON.TYPE) == 2 ? new PremiumActionData() : new ActionData();
                action.ID = key;           
                action.order = helper.GetIntFromJson(Consts.JSON.ORDER);
                action.startTime = helper.GetIntFromJson(Consts.JSON.TIME);
                action.duration = helper.GetUIntFromJson(Consts.JSON.DURATION);
                action.multipleBuy = helper.GetIntFromJson(Consts.JSON.MORE) == 1 ? true : false;            
                action.forPayers = helper.GetIntFromJson(Consts.JSON.PAY) == 1 ? true : false;            
                action.picture = helper.GetStringFromJson(Consts.JSON.PICTURE);

                action.items = helper.GetDictIntFromJson(Consts.JSON.ITEMS);
                action.extra = helper.GetDictIntFromJson(Consts.JSON.EXTRA);
                action.socialPlatformPrice = helper.GetDictString_IntFromJson(Consts.JSON.PRICE);
                action.itemsOrder = helper.GetDictIntFromJson(Consts.JSON.IORDER);

                // Types other than 0, 1 and 2 match no case, so action.type keeps its default
                // value.
                switch (helper.GetIntFromJson(Consts.JSON.TYPE))
                {
                    case 0 :
                        action.type = ActionType.Promo;
                        break;
                    case 1 :
                        action.type = ActionType.Unique;
                        break;
                    case 2:
                        action.type = ActionType.Premium;
                        break;
                }

                // The helper is moved onto the unlock sub-object, so quest, level and levelTo come
                // from there.
                helper = new PromoDataJsonParserHelper(obj[Consts.JSON.UNLOCK]);
                action.unlockQuest = helper.GetIntFromJson(Consts.JSON.QUEST);
                action.unlockLevel = helper.GetIntFromJson(Consts.JSON.LEVEL);
                action.levelTo = helper.GetIntFromJson(Consts.JSON.LEVEL_TO);

                System.Array.Resize<ActionData>(ref actionsData, actionsData.Length + 1);
                actionsData[actionsData.Length - 1] = action;
            }
            
            catch (System.Exception e) {
                // Only the message text is carried over: a failure in action "12" becomes "Error
                // in actions data! ActionID=12 " followed by the original message, with no inner
                // exception attached.
                throw new System.Exception(new System.Text.StringBuilder("Error in actions data! ActionID=" + key + " " + e.Message).ToString());
            }
        }

        // Sorting is by string ID, so "10" comes before "2".
        actionsData = actionsData.OrderBy((i) => { return i.ID; }).ToArray();

        return actionsData;
    }
}

/// <summary>
/// Helper that only binds the node that JsonParserHelper's readers search, and SaleDataJsonParser
/// reuses it.
/// </summary>
public class PromoDataJsonParserHelper : JsonParserHelper
{
    public PromoDataJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }
}
