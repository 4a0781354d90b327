/// <summary>
/// Builds a DecorDataCollection from a JSON object whose keys are numeric ID strings. GetDecorData
/// first runs the helper's validity check on the whole object and returns null if it fails. It then
/// walks each entry and skips any whose enabled text is not "1" or whose type is not exactly
/// "Decor". Each kept entry gets a fresh helper that wraps only that entry, so every field read
/// comes from it, and the record is stored under the parsed ID.
/// </summary>
public class DecorDataParser
{
    private LitJson.JsonData decorJsonData;

    public DecorDataParser(LitJson.JsonData jsonData)
    {
        decorJsonData = jsonData;
    }

    public GameDataModel.DecorDataCollection GetDecorData()
    {
        var decorCollection = new GameDataModel.DecorDataCollection();

        DecorJsonParserHelper parserHelper = new DecorJsonParserHelper(decorJsonData);

        // A rejected root gives null rather than an empty collection, so callers can tell rejected
        // input from input with no decor in it.
        if (!parserHelper.isDataValid(decorJsonData))
        {
            return null;
        }

        foreach (string key in decorJsonData.Keys)
        {
            LitJson.JsonData jsonData = decorJsonData[key];
            // The helper reads fields from the JSON it was built with, so it is rebuilt for each
            // entry; the root helper would look fields up on the outer object.
            parserHelper = new DecorJsonParserHelper(jsonData);

            // ToString gives the raw value text, so both the number 1 and the string "1" count as
            // enabled, while 0 or "true" do not.
            bool enabled = ((object)jsonData["enabled"]).ToString() == "1";

            if (!enabled || ((object)jsonData["type"]).ToString() != "Decor")
            {
                continue;
            }

            var decorData = new GameDataModel.DecorData();

            // int.Parse throws FormatException on a non-numeric key such as "abc", which ends the
            // whole parse.
            decorData.ID = int.Parse(key);
            decorData.Base = parserHelper.GetIntFromJson("base");
            decorData.DType = parserHelper.GetIntFromJson("dtype");
            decorData.Experience = parserHelper.GetIntFromJson("experience");
            decorData.Free = parserHelper.GetIntFromJson("free");
            decorData.Level = parserHelper.GetIntFromJson("level");
            decorData.Preview = parserHelper.GetStringFromJson("preview");
            decorData.Price = parserHelper.GetDictIntFromJson("price");
            decorData.Skip = parserHelper.GetIntFromJson("skip");
            decorData.Treasure = parserHelper.GetStringFromJson("treasure");
            decorData.View = parserHelper.GetStringFromJson("view");
            decorData.Visible = parserHelper.GetIntFromJson("visible");

            decorCollection.Add(int.Parse(key), decorData);
        }
        return decorCollection;
    }
}
