/*
 * Builds a TreasureDataCollection from a JSON object whose entries each hold named treasure
 * variants. Each variant becomes a Treasure with fixed items read from parallel arrays, random
 * materials read from an object mapping material ID to count, and three integer try settings.
 * Malformed random-material or try values throw InvalidOperationException naming the outer entry.
 * Returns null when isDataValid rejects the input.
 */
using System;
using System.Text;
using LitJson;
using GameDataModel;

public class TreasureDataParser
{
    private JsonData treasureJsonData;

    public TreasureDataParser(JsonData jsonData)
    {
        this.treasureJsonData = jsonData;
    }

    public TreasureDataCollection GetTreasureData()
    {
        TreasureDataCollection dataModel = new TreasureDataCollection();
        TreasureJsonParserHelper suJsonParser = new TreasureJsonParserHelper(this.treasureJsonData);

        if (!suJsonParser.isDataValid(this.treasureJsonData))
        {
            return null;
        }

        foreach (string suID in this.treasureJsonData.Keys)
        {
            JsonData suData = this.treasureJsonData[suID];
            suJsonParser = new TreasureJsonParserHelper(suData);

            TreasureData newUnit = new TreasureData();
            newUnit.ID = suID;
            newUnit.Treasures = new DictStr_Tr();

            // Each sub-key is stored under its own name in Treasures, which is how TreasureData
            // finds the main, kick, guestkick, removekick and auto variants.
            foreach (string treature in this.treasureJsonData[suID].Keys)
            {
                Treasure newTreasure = new Treasure();
                newTreasure.Items = new System.Collections.Generic.List<ItemData>();
                newTreasure.RandomMaterials = new System.Collections.Generic.List<RandomMaterial>();

                // item, count, probability and try are parallel arrays indexed together, and the
                // length of item sets the count, so index 1 pairs item[1] with count[1],
                // probability[1] and try[1].
                for (int i = 0; i < this.treasureJsonData[suID][treature]["item"].Count; i++)
                {
                    ItemData item = new ItemData();
                    item.Id = int.Parse(this.treasureJsonData[suID][treature]["item"][i].ToString());
                    item.Count = int.Parse(this.treasureJsonData[suID][treature]["count"][i].ToString());
                    item.Probability = int.Parse(this.treasureJsonData[suID][treature]["probability"][i].ToString());
                    item.Try = int.Parse(this.treasureJsonData[suID][treature]["try"][i].ToString());

                    newTreasure.Items.Add(item);
                }

                var randomMaterial = this.treasureJsonData[suID][treature]["randomMaterial"];
                // Random materials are read only when the node's IsNatural flag is false. Each key
                // is a material ID and its value is the count, so {"5":"3"} gives Id 5 and Count
                // 3.
                if (!randomMaterial.IsNatural)
                {
                    foreach (string material in randomMaterial.Keys)
                    {
                        RandomMaterial rndMaterial = new RandomMaterial();
                        if (!Int32.TryParse(material, out rndMaterial.Id))
                        {
                            // The message names the outer entry ID, not the variant or the
                            // material key.
                            throw new InvalidOperationException((new StringBuilder("Can't Parse Random Material ID! Material Type: ").Append(suID)).ToString());
                        }
                        if (!Int32.TryParse(randomMaterial[material].ToString(), out rndMaterial.Count))
                        {
                            throw new InvalidOperationException((new StringBuilder("Can't Parse Random Material Count! Material Type: ").Append(suID)).ToString());
                        }

                        newTreasure.RandomMaterials.Add(rndMaterial);
                    }
                }

                // mcount, rcount and rpercent must all parse as integers; the first failure stops
                // the whole load.
                if (!Int32.TryParse(this.treasureJsonData[suID][treature]["mcount"].ToString(), out newTreasure.TryRndMaterialCount))
                {
                    throw new InvalidOperationException((new StringBuilder("Can't Parse 'Try Random Material Count'! Material Type: ").Append(suID)).ToString());
                }
                if (!Int32.TryParse(this.treasureJsonData[suID][treature]["rcount"].ToString(), out newTreasure.TryRndCollectionCount))
                {
                    throw new InvalidOperationException((new StringBuilder("Can't Parse 'Try Random Collection Count'! Material Type: ").Append(suID)).ToString());
                }
                if (!Int32.TryParse(this.treasureJsonData[suID][treature]["rpercent"].ToString(), out newTreasure.TryRndCollectionPercent))
                {
                    throw new InvalidOperationException((new StringBuilder("Can't Parse 'Try Random Collection Percent'! Material Type: ").Append(suID)).ToString());
                }

                newUnit.Treasures.Add(treature, newTreasure);
            }

            dataModel.Add(suID, newUnit);
        }

        return dataModel;
    }
}
