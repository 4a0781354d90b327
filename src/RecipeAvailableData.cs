/*
 * Recipe data for a craftable recipe, in the Available state, holding its material rows, target
 * building and busy and sufficiency flags.
 */
using System.Collections.Generic;
using CustomLogger;
using UnityEngine;

public class RecipeAvailableData : RecipeData
{
	public RecipeAvailableData()
	{
		State = RecipeWindowState.Available;
	}

	public List<RecipeWindowItemData> MaterialList { get; set; }

	public int CraftingCount { get; set; }

	public bool IsMaterialEnough { get; set; }

	public bool Busy { get; set; }

	public string Create { get; set; }

	public Building TargetBuilding { get; set; }

    /// <summary>
    /// Maps each material sid to its needed count. A sid that appears twice makes Dictionary.Add
    /// throw; the parser replaces repeated sids, so its lists hold each sid once.
    /// </summary>
    public Dictionary<int, int> GetMaterialsAsDictionary()
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        foreach (var item in MaterialList)
        {
            var sid = item.Sid;
            var count = item.NeedCount;
            dict.Add(sid, count);
        }
        return dict;
    }
}
