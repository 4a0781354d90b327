/*
 * Reads collection search conditions from the "search" object of one entity into SearchParameter
 * objects. An entity without "search" gives an empty list.
 */
using GameDataModel;
using LitJson;
using System.Collections.Generic;

public class CollectionJsonParserHelper : JsonParserHelper
{
    #region Constructors
    public CollectionJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    public List<SearchParameter> GetSearchParameters()
    {
        var searchParams = new List<SearchParameter>();
        SearchParameter searchParam = new SearchParameter(-1, -1, string.Empty);
        if (dataToSearch.Keys.Contains("search"))
        {
            // find, obj and text are parallel arrays, and find sets the count. Index i yields
            // (find[i], obj[i], text[i]), so find [2], obj [10] and text ["a"] give one parameter
            // (2, 10, "a").
            for (int i = 0; i < dataToSearch["search"]["find"].Count; ++i)
            {
                searchParam.condition = int.Parse(dataToSearch["search"]["find"][i].ToString());
                searchParam.target = int.Parse(dataToSearch["search"]["obj"][i].ToString());
                searchParam.additional = dataToSearch["search"]["text"][i].ToString();
                searchParams.Add(searchParam);
                searchParam = new SearchParameter(-1, -1, string.Empty);
            }
        }

        searchParam = null;
        return searchParams;
    }
    #endregion

}
