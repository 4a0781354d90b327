/*
 * Builds, from a game JSON root with storage, crafting and treasures sections, a map from each
 * product sid to the sids of the storage entries that produce it. Each visible storage entry is
 * handled by its type. Resource, Animals and Tree entries use their out or outs keys, with
 * Resource treasure kick items as well. Building entries use their crafting recipes and Mining or
 * Energy their single out. Collection entries use their reward keys, and Field entries use the
 * outs of every Plant entry. LoadRecipes must fill the Plant list before the Field case reads it.
 */
using System.Collections.Generic;
using LitJson;

public class MaterialProductorsJsonParserHelper : JsonParserHelper
{
    /// <summary>
    /// Sids of every Plant entry in storage; LoadRecipes fills it at the start of each
    /// LoadMaterialsProductors call.
    /// </summary>
    private List<int> recipes;

    public MaterialProductorsJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public Dictionary<int, List<int>> LoadMaterialsProductors()
    {
        var productorsDict = new Dictionary<int, List<int>>();
        // Must run before the loop because the Field case iterates recipes.
        LoadRecipes();
        // Crafting entries are looked up by ID in the Building case to find what each recipe
        // outputs.
        var capacityData = dataToSearch["crafting"];
        var storageData = dataToSearch["storage"];

        foreach (string i in storageData.Keys)
        {
            // Entries whose visible is not "1" are skipped whatever their type.
            if (!IsMaterialEnabled(i)) continue;

            var type = storageData[i]["type"].ToString();
            switch (type)
            {
                // These three types share the out or outs handling below; only Resource also
                // collects treasure kick items first.
                case "Resource":
                case "Animals":
                case "Tree":

                    if (type == "Resource")
                    {
                        var ttreasure = storageData[i]["treasure"].ToString();
                        // The else binds to the inner if, so the error is logged only when the
                        // treasure exists without a kick entry; an unknown treasure leaves kick as
                        // this new JsonData without logging.
                        JsonData kick = new JsonData();
                        if (dataToSearch["treasures"].Keys.Contains(ttreasure))
                            if (dataToSearch["treasures"][ttreasure].Keys.Contains("kick"))
                                kick = dataToSearch["treasures"][ttreasure]["kick"]["item"];
                            else
                                UnityEngine.Debug.LogError(i + " " + ttreasure);
                        var kickArray = new List<string>();
                        // Kick items may be a JSON array of sids or an object whose keys are sids;
                        // both end up as a list of sid strings.
                        if (kick.IsArray)
                            for (var x = 0; x < kick.Count; x++)
                            {
                                var kickKey = kick[x];
                                kickArray.Add(kickKey.ToString());
                            }
                        else
                            kickArray = new List<string>(kick.Keys);
                        // Appends without checking for an existing entry, so a producer listed
                        // twice for a product appears twice.
                        foreach (var k in kickArray)
                            if (!productorsDict.ContainsKey(int.Parse(k)))
                            {
                                productorsDict.Add(int.Parse(k), new List<int>());
                                productorsDict[int.Parse(k)].Add(int.Parse(i));
                            }
                            else
                            {
                                productorsDict[int.Parse(k)].Add(int.Parse(i));
                            }
                    }

                    List<string> k1;
                    // The keys of out or outs are product sids; outs is read only when out is
                    // absent.
                    if (storageData[i].Keys.Contains("out"))
                        k1 = new List<string>(storageData[i]["out"].Keys);
                    else if (storageData[i].Keys.Contains("outs"))
                        k1 = new List<string>(storageData[i]["outs"].Keys);
                    else
                    {
                        UnityEngine.Debug.LogError("Missing [out(s)] in game.json");
                        // Break leaves the switch, not the loop, so the next storage entry is
                        // still processed; kick items already added for a Resource stay in the
                        // map.
                        break;
                    }

                    foreach (var k in k1)
                        if (!productorsDict.ContainsKey(int.Parse(k)))
                        {
                            productorsDict.Add(int.Parse(k), new List<int>());
                            productorsDict[int.Parse(k)].Add(int.Parse(i));
                        }
                        else
                        {
                            productorsDict[int.Parse(k)].Add(int.Parse(i));
                        }

                    break;
                case "Building":
                    JsonData develRequire;
                    // Buildings without devel.craft are skipped by continue, going straight to the
                    // next storage entry.
                    if (storageData[i].Keys.Contains("devel"))
                    {
                        if (storageData[i]["devel"].Keys.Contains("craft"))
                            develRequire = storageData[i]["devel"]["craft"];
                        else
                            continue;
                    }
                    else
                    {
                        continue;
                    }

                    // develRequire is read by position: outer items per level, inner items are
                    // crafting IDs. For [[5,6],[7]], crafting entries 5, 6 and 7 each give an out
                    // sid mapped to this building.
                    for (var lvlKey = 0; lvlKey < develRequire.Count; lvlKey++)
                        for (var callIndex = 0; callIndex < develRequire[lvlKey].Count; callIndex++)
                        {
                            var productKey = capacityData[develRequire[lvlKey][callIndex].ToString()]["out"].ToString();
                            if (!productorsDict.ContainsKey(int.Parse(productKey)))
                            {
                                productorsDict.Add(int.Parse(productKey), new List<int>());
                                productorsDict[int.Parse(productKey)].Add(int.Parse(i));
                            }
                            else
                            {
                                productorsDict[int.Parse(productKey)].Add(int.Parse(i));
                            }
                        }

                    break;
                case "Mining":
                case "Energy":
                    string outKey;
                    // Here out is a single sid value, not an object of keys as in the Resource
                    // branch.
                    if (storageData[i].Keys.Contains("out"))
                        outKey = storageData[i]["out"].ToString();
                    else
                    {
                        UnityEngine.Debug.LogError("Missing [out(s)] in game.json");
                        break;
                    }

                    if (!productorsDict.ContainsKey(int.Parse(outKey)))
                    {
                        productorsDict.Add(int.Parse(outKey), new List<int>());
                        productorsDict[int.Parse(outKey)].Add(int.Parse(i));
                    }
                    else
                    {
                        productorsDict[int.Parse(outKey)].Add(int.Parse(i));
                    }

                    break;
                case "Collection":
                    var rewards = new List<string>();
                    // Reward keys are the product sids; a Collection with no reward adds nothing
                    // and logs nothing.
                    if (storageData[i].Keys.Contains("reward"))
                        foreach (string key in storageData[i]["reward"].Keys)
                            rewards.Add(key);

                    foreach (var reward in rewards)
                        if (!productorsDict.ContainsKey(int.Parse(reward)))
                        {
                            productorsDict.Add(int.Parse(reward), new List<int>());
                            productorsDict[int.Parse(reward)].Add(int.Parse(i));
                        }
                        else
                        {
                            productorsDict[int.Parse(reward)].Add(int.Parse(i));
                        }

                    break;
                case "Field":

                    // Every Field maps to the outs of every Plant entry, not just to one recipe.
                    // Sids that Stock.IsCurrency reports as currency are left out. The Contains
                    // check keeps each Field listed once per product.
                    foreach (var sid in recipes)
                    {
                        var sst = sid.ToString();
                        var recipeData = dataToSearch["storage"][sst];
                        if (recipeData.Keys.Contains("outs"))
                        {
                            var outs = recipeData["outs"];
                            foreach (string s in outs.Keys)
                                if (!Stock.IsCurrency(int.Parse(s)))
                                {
                                    if (!productorsDict.ContainsKey(int.Parse(s)))
                                    {
                                        var prod = new List<int>();
                                        productorsDict.Add(int.Parse(s), prod);
                                    }

                                    if (!productorsDict[int.Parse(s)].Contains(int.Parse(i)))
                                        productorsDict[int.Parse(s)].Add(int.Parse(i));
                                }
                        }
                    }

                    break;
            }
        }

        return productorsDict;
    }

    /// <summary>
    /// Despite the name, this tests only the visible flag; an entry with visible "1" counts as
    /// enabled whatever its enabled value.
    /// </summary>
    private bool IsMaterialEnabled(string sid)
    {
        var isEnabled = false;
        var materials = dataToSearch["storage"];
        var currency = materials[sid];
        var visible = currency["visible"].ToString();
        isEnabled = visible == "1";
        return isEnabled;
    }


    /// <summary>
    /// Plant entries are collected regardless of visibility, unlike the per-entry loop above.
    /// </summary>
    private void LoadRecipes()
    {
        var materials = dataToSearch["storage"];
        recipes = new List<int>();
        foreach (var key in materials.Keys)
            if (materials[key]["type"].ToString() == "Plant")
                recipes.Add(int.Parse(key));
    }
}
