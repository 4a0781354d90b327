/*
 * Builds a CollectionDataCollection from a JSON object keyed by numeric entity ID, and returns
 * null when isDataValid rejects the whole object. It first scans every entry once to group
 * Material entries by the collection they name. It then walks the entries again and keeps enabled
 * entries of type "Collection". It reads their fields through a per-entry
 * CollectionJsonParserHelper and attaches the grouped material IDs.
 */
using GameDataModel;
using LitJson;
using System.Collections.Generic;

public class CollectionDataParser
{
    #region Fields
    private JsonData collectionJsonData;
    #endregion

    #region Constructors
    public CollectionDataParser(JsonData jsonData)
    {
        collectionJsonData = jsonData;
    }
    #endregion

    #region Methods
    public CollectionDataCollection GetCollectionData()
    {
        var tree = new CollectionDataCollection();
        var collectionHelper = new CollectionJsonParserHelper(collectionJsonData);

        if (!collectionHelper.isDataValid(collectionJsonData))
            return null;

        var materialsCol = FormMaterialCol();

        foreach (string id in collectionJsonData.Keys)
        {
            var entityData = collectionJsonData[id];
            collectionHelper = new CollectionJsonParserHelper(entityData);

            var isBuilding = entityData["enabled"].ToString() == "1";
            if (!isBuilding || entityData["type"].ToString() != "Collection")
                continue;

            var data = new CollectionData();
            data.ID = int.Parse(id);
            data.Description = collectionHelper.GetStringFromJson("description");
            data.Preview = collectionHelper.GetStringFromJson("preview");
            data.Reward = collectionHelper.GetDictIntFromJson("reward");
            data.Title = collectionHelper.GetStringFromJson("title");
            data.Visible = collectionHelper.GetIntFromJson("visible");
            // At least one Material must name this collection's ID; otherwise this Dictionary
            // lookup throws KeyNotFoundException.
            data.Materials = materialsCol[data.ID];
            data.SearchParameters = collectionHelper.GetSearchParameters();
            tree.Add(int.Parse(id), data);
        }

        return tree;
    }

    /// <summary>
    /// Groups material IDs by collection ID across all entries, whether enabled or not, and skips
    /// materials with an empty "collection". Example: entries 501 and 502 that both name "7" give
    /// {7: [501, 502]}, in key order.
    /// </summary>
    private Dictionary<int, List<int>> FormMaterialCol()
    {
        var collectionsWithMaterials = new Dictionary<int, List<int>>();

        foreach (string id in collectionJsonData.Keys)
        {
            // Only Material entries are asked for "collection", because && stops at a type that
            // doesn't match.
            if (collectionJsonData[id]["type"].ToString() == "Material" &&
                !string.IsNullOrEmpty(collectionJsonData[id]["collection"].ToString()))
            {
                if (collectionsWithMaterials.ContainsKey(int.Parse(collectionJsonData[id]["collection"].ToString())))
                    if(collectionsWithMaterials[int.Parse(collectionJsonData[id]["collection"].ToString())] == null)
                    {
                        collectionsWithMaterials[int.Parse(collectionJsonData[id]["collection"].ToString())] = new List<int>();
                        collectionsWithMaterials[int.Parse(collectionJsonData[id]["collection"].ToString())].Add(int.Parse(id));
                    }
                    else
                    collectionsWithMaterials[int.Parse(collectionJsonData[id]["collection"].ToString())].Add(int.Parse(id));

                else
                {
                    // The first material for a collection creates its list, and later ones append
                    // to it.
                    collectionsWithMaterials.Add(int.Parse(collectionJsonData[id]["collection"].ToString()), new List<int>());

                    collectionsWithMaterials[int.Parse(collectionJsonData[id]["collection"].ToString())].Add(int.Parse(id));
                }
            }
        }

        return collectionsWithMaterials;
    }
    #endregion

}
