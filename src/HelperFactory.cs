/*
 * Maps a controller and action pair to a help parameter that pairs a SearchUnit action with a
 * helper window. The two strings are joined with a colon and matched exactly and case-sensitively
 * against a fixed list; each match fills a new OnHelpParameterNew, and any other pair yields null.
 * In every case at most one of the two fields is non-Null, so a result points to an action or to a
 * window, or, for three pairs, to neither.
 */
using UnityEngine;

public class HelperFactory
{
	public static OnHelpParameterNew GetHelpParameter(string controller, string action)
	{
		// A fresh object is made on each call, so callers may modify the result.
		OnHelpParameterNew result = new OnHelpParameterNew();
		// A null controller or action joins as an empty string, e.g. null and "plant" give
		// ":plant", which falls to default.
		switch (controller + ":" + action)
		{
			// Every storage or stock pair except box:storage and the stock controller's own pairs
			// maps to Collect with no window, as harvest does here.
			case "field:harvest":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// Craft is shared by plant, building:crafting, animal:feed and tree:water.
			case "field:plant":
				result.ActionType = SearchUnit.ActionEnum.Craft;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// Boost appears only here and under building:boost.
			case "field:boost":
				result.ActionType = SearchUnit.ActionEnum.Boost;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// The one storage pair that gives Default rather than Collect.
			case "box:storage":
				result.ActionType = SearchUnit.ActionEnum.Default;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// Toucans is used by this pair alone.
			case "gift:light":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Toucans;
				break;
			// Every buy pair, for decor, building, wigwam, tribute, animal, tree and floors, opens
			// ShopWindow with no action.
			case "decor:buy":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
				break;
			case "decor:move":
				result.ActionType = SearchUnit.ActionEnum.Default;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// visit and state give the same result, LumiosHelp with no action.
			case "user:visit":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.LumiosHelp;
				break;
			// GuestKickHelp is used by this pair alone.
			case "user:guestkick":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.GuestKickHelp;
				break;
			case "user:state":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.LumiosHelp;
				break;
			// BackPack is used by this pair alone.
			case "user:load":
				result.ActionType = SearchUnit.ActionEnum.Null;
				//popup backpack
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.BackPack;
				break;
			case "building:boost":
				result.ActionType = SearchUnit.ActionEnum.Boost;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// Upgrade is shared by this pair, building:finished, tribute:upgrade and port:upgrade;
			// zoner:upgrade gives Default instead.
			case "building:upgrade":
				result.ActionType = SearchUnit.ActionEnum.Upgrade;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "building:crafting":
				result.ActionType = SearchUnit.ActionEnum.Craft;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "building:stock":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "building:storage":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "building:buy":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
				break;
			// Mapped the same way as building:upgrade.
			case "building:finished":
				result.ActionType = SearchUnit.ActionEnum.Upgrade;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "wigwam:buy":
				result.ActionType = SearchUnit.ActionEnum.Null;
				//popup shop
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
				break;
			case "wigwam:hire":
				result.ActionType = SearchUnit.ActionEnum.Default;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// This pair and the two resource pairs return a non-null result with both fields Null,
			// unlike unknown pairs, which return null.
			case "techno:auto":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "resource:kick":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "resource:remove":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "mining:storage":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// The stock controller's two pairs open windows, Stock and Collection, unlike
			// building:stock and golden:stock, which give Collect.
			case "stock:sell":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Stock;
				break;
			case "stock:exchange":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Collection;
				break;
			case "tribute:buy":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
				break;
			case "tribute:upgrade":
				result.ActionType = SearchUnit.ActionEnum.Upgrade;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "tribute:storage":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "animal:storage":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "animal:feed":
				result.ActionType = SearchUnit.ActionEnum.Craft;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "animal:buy":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
				break;
			case "tree:buy":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
				break;
			case "tree:water":
				result.ActionType = SearchUnit.ActionEnum.Craft;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "tree:storage":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "floors:buy":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
				break;
			// Default with no window, like decor:move, wigwam:hire, firework:boom and
			// zoner:upgrade.
			case "floors:kick":
				result.ActionType = SearchUnit.ActionEnum.Default;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// Tradeshop is used by this pair alone.
			case "barter:exchange":
				result.ActionType = SearchUnit.ActionEnum.Null;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Tradeshop;
				break;
			case "firework:boom":
				result.ActionType = SearchUnit.ActionEnum.Default;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "zoner:upgrade":
				result.ActionType = SearchUnit.ActionEnum.Default;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// Map is used by this pair alone.
			case "world:zone":
						result.ActionType = SearchUnit.ActionEnum.Null;
						result.WindowOpenType = SearchUnit.WindowsHelperEnum.Map;
						break;
			case "port:upgrade":
				result.ActionType = SearchUnit.ActionEnum.Upgrade;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// golden:stock and golden:storage both map to Collect.
			case "golden:stock":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			case "golden:storage":
				result.ActionType = SearchUnit.ActionEnum.Collect;
				result.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
				break;
			// Any pair not listed, including case variants such as "Field:harvest", returns null.
			default:
				result = null;
				break;
		}
		return result;
	}
}
