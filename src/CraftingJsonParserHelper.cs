/*
 * Reads a craft's boost price from one entity's JSON into a DictInt_Int. Under "boost_price", the
 * parallel arrays "m" and "c" pair up by index, so m ["1","2"] with c ["50","80"] gives {1:50,
 * 2:80}.
 */
using CustomLogger;
using LitJson;
using System;
using UnityEngine;

public class CraftingJsonParserHelper : JsonParserHelper
{
    #region Constructors
    public CraftingJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public DictInt_Int getPrice(int id)
    {
        var rewards = new DictInt_Int();

        try
        {
            if (dataToSearch.Keys.Contains("boost_price"))
            {
                if (dataToSearch["boost_price"].Keys.Contains("m"))
                {
                    for (int j = 0; j < dataToSearch["boost_price"]["m"].Count; ++j)
                    {
                        int mTemp = 0;
                        int cTemp = 0;
                        // TryParse leaves 0 for a value that doesn't parse, so "x" becomes a key
                        // or amount of 0.
                        int.TryParse(dataToSearch["boost_price"]["m"][j].ToString(), out mTemp);
                        int.TryParse(dataToSearch["boost_price"]["c"][j].ToString(), out cTemp);

                        rewards.Add(mTemp, cTemp);
                    }
                }
                else
                {
                    Debug.Log(id + " craft has invalid price");
                }

            }
            else
            {
                Debug.Log(id + " craft has no price");
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged, and the pairs added so far are returned.
            DebugLogger.Error(this, ex.ToString(), LogColor.purple);
        }

        return rewards;
    }
    #endregion


}
