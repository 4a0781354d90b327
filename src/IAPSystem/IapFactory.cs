/*
 * Maps a purchase type name and a sid to a slash-separated data path. "Coins" and "Reals" map
 * under storage, "Promo" maps under actions, and "Bigsales" maps under bigsale, which also needs a
 * sub sid. Unknown types are logged and return an empty string instead of throwing.
 */
using UnityEngine;

namespace IAPSystem
{
    public static class IapFactory {

				/// <summary>
				/// Example: ("Promo", "7") gives "actions/7/items"; ("Bigsales", "5", "2") gives
				/// "bigsale/5/items/2/items".
				/// </summary>
				public static string GetPath(string actionType, string sid, string subsSid = "")
        {
            switch (actionType)
            {
                case "Coins":
                case "Reals":
                    return GetRealsPath(sid);
                case "Promo":
                    return GetActionSalePath(sid);
                case "Bigsales":
                    return GetBigSalePath(sid, subsSid);
                default:
                    CustomLogger.DebugLogger.Log(null, "Incorrect actionType");
                    return string.Empty;
            }
        }

	    private static string GetRealsPath(string sid)
	    {
		    return "storage/" + sid + "/price";
	    }
	    
	    private static string GetBigSalePath(string sid, string subsSid = "")
	    {
		    // A big sale path without a sub sid returns an empty string, the same result as an
		    // unknown type.
		    if (subsSid == string.Empty)
		    {
			  CustomLogger.DebugLogger.Log(null, "Empty subSid for bigsale");  
			  return string.Empty;
		    }
		    
		    return "bigsale/" + sid + "/items/" + subsSid + "/items";
	    }
	    
	    private static string GetActionSalePath(string sid)
	    {
		    return "actions/" + sid + "/items";
	    }
	    
	    /// <summary>
	    /// Gives the item root without the trailing segment; "Bigsales" has no case here and takes
	    /// the default branch.
	    /// </summary>
	    public static string GetSidPath(string actionType, string sid)
	    {
		    switch (actionType)
		    {
			    case "Coins":
			    case "Reals":
				    return GetRealsSidPath(sid); 
			    case "Promo":
				    return GetActionSaleSidPath(sid);
			    default:
				    CustomLogger.DebugLogger.Log(null, "Incorrect actionType");
				    return string.Empty;
		    }
	    }
	    
	    private static string GetRealsSidPath(string sid)
	    {
		    return "storage/" + sid;
	    }
	    
	    private static string GetActionSaleSidPath(string sid)
	    {
		    return "actions/" + sid;
	    }
    }
}
