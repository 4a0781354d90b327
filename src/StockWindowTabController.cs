using System;
using UnityEngine;

/// <summary>
/// Exposes each tab type as a property and forwards a chosen tab through TabChoose.
/// StockWindowController subscribes to that event while it is enabled.
/// </summary>
public class StockWindowTabController : MonoBehaviour
{
	public event Action<StockWindowTabType> TabChoose;

	public StockWindowTabType All
	{
		get { return StockWindowTabType.All; }
	}

	public StockWindowTabType Crop
	{
		get { return StockWindowTabType.Crop; }
	}

	public StockWindowTabType Recipes
	{
		get { return StockWindowTabType.Recipies; }
	}

	public StockWindowTabType Decor
	{
		get { return StockWindowTabType.Decor; }
	}

	public StockWindowTabType Important
	{
		get { return StockWindowTabType.Important; }
	}

	public void OpenTab(StockWindowTabType tabToOpen)
	{
		// Without subscribers, choosing a tab does nothing.
		if(TabChoose != null)
		{
			TabChoose(tabToOpen);
		}
	}
}
