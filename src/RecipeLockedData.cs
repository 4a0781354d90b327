/*
 * Recipe data for a locked recipe, carrying the required-level caption.
 */
using CustomLogger;
using UnityEngine;

public class RecipeLockedData : RecipeData
{
	public RecipeLockedData()
	{
		State = RecipeWindowState.Locked;
	}

	public string requiredLevelText { get; set; }
}
