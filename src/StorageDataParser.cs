using System;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using LitJson;

// Storage data parser
// SID - ID storage, IID - item index, SP - searchParameters
// .VSBL - visibility
public class StorageDataParser
{
    private JsonData storageJsonData;

    public StorageDataParser(JsonData jsonData)
    {
        this.storageJsonData = jsonData;
    }

    // Parse "jsonData" and Fill Common Stroage array
    public StorageData[] GetCommonStorageData()
    {
        // Result model
        StorageData[] dataModel = new StorageData[0];

        // Go throug each storage data section
        foreach (string isid in this.storageJsonData.Keys)
        {
            // Take data section
            JsonData idata = this.storageJsonData[isid];

            // Check section enabled
            bool isenabled = idata["enabled"].ToString() == "1";
            // Disabled entries are left out entirely, so Contains and GetData treat them as
            // unknown.
            if (!isenabled)
            {
                continue;
            }

            // Create temporary structure
            StorageData tempData = new StorageData();

            // Storage ID
            try { tempData.sID = int.Parse(isid); }
            catch { tempData.sID = 0; }

            // Description
            try { tempData.Description = idata["description"].ToString(); }
            catch { tempData.Description = "Something"; }

            // Title
            try { tempData.Title = idata["title"].ToString(); }
            catch { tempData.Title = "Something"; }

            // Storage Type
            try { tempData.Type = idata["type"].ToString().ToLower(); }
            catch { tempData.Type = string.Empty; }

            // Preview (Platform item sprite preview)
            try { tempData.Preview = idata["preview"].ToString(); }
            catch { tempData.Preview = string.Empty; }

            // Order
            try { tempData.Order = int.Parse(idata["order"].ToString()); }
            catch { tempData.Order = 1000; }

            // Visibility
            try { tempData.Visible = idata["visible"].ToString() == "1" ? true : false; }
            catch { tempData.Visible = false; }

            // Level
            try { tempData.Level = int.Parse(idata["level"].ToString()); }
            catch { tempData.Level = -1; }


            // Search parameters for SP modal window
            try { tempData.SearchParameters = GetSearchParameters(idata); }
            catch { tempData.SearchParameters = new List<SearchParameter>(); }

            // Add result structure to Common Array
            Array.Resize(ref dataModel, dataModel.Length + 1);
            dataModel[dataModel.Length - 1] = tempData;
        }

        // The result is sorted by storage ID, not by Order.
        return dataModel.OrderBy(i => i.sID).ToArray();
    }

    // Get search parameters for SP modal window
    // 2 arrays with info for "Condition" and "Target" buttons
    public List<SearchParameter> GetSearchParameters(JsonData currentData)
    {
        // Result array
        var dataModel = new List<SearchParameter>();

        // Search parameter to store in array
        SearchParameter tempCond = new SearchParameter(-1, -1, string.Empty);

        // Check data section "search" exists
        if (currentData.Keys.Contains("search"))
        {
            // Go throug all  search parameters
            for (int i = 0; i < currentData["search"]["find"].Count; i++)
            {
                // Create condition
                tempCond.condition = int.Parse(currentData["search"]["find"][i].ToString());
                tempCond.target = int.Parse(currentData["search"]["obj"][i].ToString());
                tempCond.additional = currentData["search"]["text"][i].ToString();

                // Add result to array
                dataModel.Add(tempCond);

                // Cretae next empty parameter
                tempCond = new SearchParameter(-1, -1, string.Empty);
            }
        }

        // Set nul to clean
        tempCond = null;

        return dataModel;
    }
}
