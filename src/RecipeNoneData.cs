/*
 * Recipe data in the None state, which the parser returns when no item is selected.
 */
using CustomLogger;
using UnityEngine;

public class RecipeNoneData : RecipeData
{
	public RecipeNoneData()
	{
		State = RecipeWindowState.None;
	}
}
