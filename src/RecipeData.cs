/*
 * Base recipe data shared by the none, locked and available variants, each of which sets State in
 * its constructor.
 */
using CustomLogger;
using UnityEngine;

public abstract class RecipeData
{
	protected RecipeData()
	{ }

	public int Sid { get; set; }

	public int Fid { get; set; }

	public string Name { get; set; }

	public Sprite Ico { get; set; }

	public int RequiredLevel { get; set; }

	public int FullCraftTime { get; set; }

	public RecipeWindowState State { get; protected set; }
}
