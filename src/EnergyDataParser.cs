/// <summary>
/// Turns a JSON object of ID-keyed entries into an EnergyDataCollection. The root must pass the
/// helper's validity check, or the method returns null. An entry is kept only when its enabled text
/// is "1" and its type equals "energy" in any letter case. A new helper for each entry supplies
/// every field, Visible is reduced to a bool, Type is stored in lowercase, and the model is added
/// under the parsed key.
/// </summary>
public class EnergyDataParser
{
    private LitJson.JsonData energyJsonData;

    public EnergyDataParser(LitJson.JsonData jsonData)
    {
        energyJsonData = jsonData;
    }

    public GameDataModel.EnergyDataCollection GetEnergyData()
    {
        var energyData = new GameDataModel.EnergyDataCollection();

        EnergyJsonParserHelper parserHelper = new EnergyJsonParserHelper(energyJsonData);

        if (!parserHelper.isDataValid(energyJsonData))
        {
            return null;
        }

        foreach (string key in energyJsonData.Keys)
        {
            LitJson.JsonData jsonData = energyJsonData[key];
            parserHelper = new EnergyJsonParserHelper(jsonData);

            // Lowercasing lets "Energy", "ENERGY" and "energy" all pass, unlike the exact-case
            // type checks of the other parsers.
            bool typeIsValid = ((object)jsonData["type"]).ToString().ToLower() == "energy";
            bool enabled = ((object)jsonData["enabled"]).ToString() == "1";

            if (!enabled || !typeIsValid)
            {
                continue;
            }

            var energyDataModel = new GameDataModel.EnergyData();

            energyDataModel.ID = int.Parse(key);
            energyDataModel.Market = parserHelper.GetIntFromJson("market");
            energyDataModel.Enabled = parserHelper.GetIntFromJson("enabled");
            energyDataModel.New = parserHelper.GetIntFromJson("new");
            // Only an int of exactly 1 gives true; 0, 2 or any other value gives false.
            energyDataModel.Visible = parserHelper.GetIntFromJson("visible") == 1 ? true : false;
            energyDataModel.Order = parserHelper.GetIntFromJson("order");
            energyDataModel.View = parserHelper.GetStringFromJson("view");
            energyDataModel.Preview = parserHelper.GetStringFromJson("preview");
            energyDataModel.Backview = parserHelper.GetStringFromJson("backview");
            energyDataModel.Title = parserHelper.GetStringFromJson("title");
            energyDataModel.Description = parserHelper.GetStringFromJson("description");
            energyDataModel.Price = parserHelper.GetDictIntFromJson("price");
            energyDataModel.Count = parserHelper.GetIntFromJson("count");
            energyDataModel.OutSid = parserHelper.GetIntFromJson("out");
            // Stored in lowercase so it compares equal to "energy" whatever case the JSON used.
            energyDataModel.Type = parserHelper.GetStringFromJson("type").ToLower();
            
            energyData.Add(int.Parse(key), energyDataModel);
        }
        return energyData;
    }
}
