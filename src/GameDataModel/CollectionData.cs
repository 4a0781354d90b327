/*
 * A serializable record for one collection, filled by CollectionDataParser. It holds text fields,
 * reward pairs, visibility, the material IDs grouped by collection, and search parameters.
 */
using System;
using System.Collections.Generic;

namespace GameDataModel
{
    [Serializable]
    public class CollectionData
    {
        #region Fields
        public int ID;
        public string Description;
        public string Preview;
        public DictInt_Int Reward;
        public string Title;
        public int Visible;
        public List<int> Materials;
        public List<SearchParameter> SearchParameters;
        #endregion
    }
}
