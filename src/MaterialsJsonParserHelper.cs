/*
 * Adds to the shared JsonParserHelper two readers for material entries: lucky bag item lists and
 * search parameters.
 */
using System.Collections.Generic;
using GameDataModel;
using LitJson;

public class MaterialsJsonParserHelper : JsonParserHelper
{
    public MaterialsJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }


    /// <summary>
    /// Each element of the items array is an object of sid to count and becomes one DictInt_Int;
    /// [{"3":2},{"4":1,"5":5}] gives two dictionaries.
    /// </summary>
    public List<DictInt_Int> GetItems()
    {
        List<DictInt_Int> itemsDictIntInts = new List<DictInt_Int>();
        for (int i=0; i<dataToSearch["items"].Count;i++)
        {
            DictInt_Int di = new DictInt_Int();
            foreach (string b in dataToSearch["items"][i].Keys) 
            {
                di.Add(int.Parse(b), int.Parse(dataToSearch["items"][i][b].ToString()));
                    
            }
            itemsDictIntInts.Add(di);
        }
        return itemsDictIntInts;
    }

    public List<SearchParameter> GetSearchParameters()
    {
        List<SearchParameter> searchParameters = new List<SearchParameter>();
        SearchParameter newSearchParameter = new SearchParameter(-1, -1, string.Empty);
        // find, obj and text are parallel arrays read at the same index, with find setting the
        // count. Without a search key the list comes back empty.
        if (dataToSearch.Keys.Contains("search"))
            for(int i =0; i<dataToSearch["search"]["find"].Count; i++)
            {
                newSearchParameter.condition = int.Parse(dataToSearch["search"]["find"][i].ToString());
                newSearchParameter.target = int.Parse(dataToSearch["search"]["obj"][i].ToString());
                newSearchParameter.additional = dataToSearch["search"]["text"][i].ToString();
                searchParameters.Add(newSearchParameter);
                // A new instance after each add, so list entries do not all share one object that
                // later iterations overwrite.
                newSearchParameter = new SearchParameter(-1, -1, string.Empty);
            }
        newSearchParameter = null;
        return searchParameters;
    }
}
