/*
 * One material row: its sid, display name and icon, its price in the PriceSid currency, and the
 * counts held and needed.
 */
using CustomLogger;
using UnityEngine;

public class RecipeWindowItemData
{
	public RecipeWindowItemData()
	{ }

	public int Sid { get; set; }

	public string Name { get; set; }

	public Sprite Ico { get; set; }

	public int Price { get; set; }

	public int PriceSid { get; set; }

	public int InStockCount { get; set; }

	public int NeedCount { get; set; }
}
