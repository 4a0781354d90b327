/// <summary>
/// Reads an array of daily bonus entries into an EverydayBonusDataCollection keyed by day. Unlike
/// the ID-keyed parsers, it walks the JSON by index and has no validity check or enabled filter.
/// Day, view and bonus are each read in their own try block. A failure in one of them logs a
/// warning and falls back to a default without losing the others.
/// </summary>
public class EverydayBonusDataParser
{
    private LitJson.JsonData ebJsonData;

    public EverydayBonusDataParser(LitJson.JsonData jsonData)
    {
        ebJsonData = jsonData;
    }

    public GameDataModel.EverydayBonusDataCollection GetEBData()
    {
        var ebData = new GameDataModel.EverydayBonusDataCollection();

        for (int i = 0; i < ebJsonData.Count; i++)
        {
            var dataModel = new GameDataModel.EverydayBonusData();

            dataModel.Bonus = new DictInt_Int();

            try
            {
                dataModel.Day = int.Parse(((object)ebJsonData[i]["day"]).ToString());
            }
            catch
            {
                UnityEngine.Debug.LogWarning("Error day number");
                dataModel.Day = 1;
            }

            try
            {
                // Any exception here, such as a null view value, makes the view fall back to
                // "cents".
                dataModel.View = ((object)ebJsonData[i]["view"]).ToString();
            }
            catch
            {
                UnityEngine.Debug.LogWarning("Error view");
                dataModel.View = "cents";
            }

            try
            {
                // Both the bonus keys and the bonus values are parsed as ints, so {"5":"100"} maps
                // 5 to 100.
                foreach (string model in ebJsonData[i]["bonus"].Keys)
                {
                    dataModel.Bonus.Add(int.Parse(model), int.Parse(((object)ebJsonData[i]["bonus"][model]).ToString()));
                }
            }
            catch
            {
                UnityEngine.Debug.LogWarning("Error bonus");
                // Any bad pair discards the whole bonus, so Bonus is left empty.
                dataModel.Bonus = new DictInt_Int();
            }

            // Uses dataModel.Day, so a bad day takes the fallback above; duplicate days throw on Add.
            ebData.Add(dataModel.Day, dataModel);
        }
        return ebData;
    }
}
