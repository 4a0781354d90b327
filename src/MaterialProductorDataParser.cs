/*
 * Holds a JSON root and, when asked, logs a message and returns a new, empty productors
 * collection.
 */
using GameDataModel;
using LitJson;
using UnityEngine;

public class MaterialProductorDataParser
{
    private readonly JsonData jsonData;

    public MaterialProductorDataParser(JsonData jsonData)
    {
        this.jsonData = jsonData;
    }


    public MaterialProductorsDataCollection GetMaterialProductorData()
    {
        var materialsProductingData = new MaterialProductorsDataCollection();
        var helper = new MaterialProductorsJsonParserHelper(jsonData);
         Debug.Log("///////////////////////////////////////////////////////REMOVE THIS materialsProductors SO BLOCKER");
         return materialsProductingData;
    }
}
