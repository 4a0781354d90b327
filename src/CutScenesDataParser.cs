/*
 * Parses every entry of a cut-scene JSON object into a CutScenesDataCollection keyed by numeric
 * ID, with no enabled or type filter. Each entry gets its own CutScenesJsonParserHelper. That
 * helper's parseActions result is stored as the cut scene's parameters.
 */
using GameDataModel;
using LitJson;
using System;

public class CutScenesDataParser
{
    #region Fields
    private JsonData cutSceneJsonData;
    #endregion

    #region Constructors
    public CutScenesDataParser(JsonData jsonData)
    {
        cutSceneJsonData = jsonData;
    }
    #endregion

    #region Methods
    public CutScenesDataCollection GetCutScenesData()
    {
        var cutScenes = new CutScenesDataCollection();
        var cutSceneHelper = new CutScenesJsonParserHelper(cutSceneJsonData);
        if (!cutSceneHelper.isDataValid(cutSceneJsonData))
            return null;

        foreach (string id in cutSceneJsonData.Keys)
        {
            try
            {
            var entityData = cutSceneJsonData[id];
            cutSceneHelper = new CutScenesJsonParserHelper(entityData);

            var data = new CutScenesData();
            data.ID = int.Parse(id);
            data.parameters = cutSceneHelper.parseActions(data);
            cutScenes.Add(int.Parse(id), data);
            }
            catch (Exception ex)
            {
                // Rethrows with the failing cut scene's ID added to the message. The new exception
                // carries only the message, not the original as its inner exception.
                throw new Exception(ex.Message + " CutsceneID = " + id);
            }
        }

        return cutScenes;
    }
    #endregion

}
