/// <summary>
/// Builds a FieldTileDataCollection from an ID-keyed JSON object and returns null when the root
/// fails the helper's validity check. Only entries whose enabled text is "1" and whose type is
/// exactly "Field" are kept. Each kept entry is read through its own helper, and only ID, Visible,
/// View and Price are filled.
/// </summary>
public class FieldTileDataParser
{
    private LitJson.JsonData fieldJsonData;

    public FieldTileDataParser(LitJson.JsonData jsonData)
    {
        fieldJsonData = jsonData;
    }

    public GameDataModel.FieldTileDataCollection GetFieldData()
    {
        var fieldTileData = new GameDataModel.FieldTileDataCollection();

        FieldTileJsonParserHelper parserHelper = new FieldTileJsonParserHelper(fieldJsonData);

        if (!parserHelper.isDataValid(fieldJsonData))
        {
            return null;
        }

        foreach (string key in fieldJsonData.Keys)
        {
            LitJson.JsonData jsonData = fieldJsonData[key];
            parserHelper = new FieldTileJsonParserHelper(jsonData);

            bool typeIsValid = ((object)jsonData["type"]).ToString() == "Field";
            bool enabled = ((object)jsonData["enabled"]).ToString() == "1";

            if (!enabled || !typeIsValid)
            {
                continue;
            }

            var fieldTile = new GameDataModel.FieldTileData();

            fieldTile.ID = int.Parse(key);
            // Visible is true only for a value of exactly 1.
            fieldTile.Visible = parserHelper.GetIntFromJson("visible") == 1 ? true : false;
            fieldTile.View = parserHelper.GetStringFromJson("view");
            // Price is read from the "currency" key, while the other parsers read "price".
            fieldTile.Price = parserHelper.GetDictIntFromJson("currency");
            
            fieldTileData.Add(int.Parse(key), fieldTile);
        }
        return fieldTileData;
    }
}
