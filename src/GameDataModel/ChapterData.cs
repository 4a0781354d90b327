/*
 * A serializable record of one chapter: ID, title, description, preview and a personage ID, with
 * no logic.
 */
using System;

namespace GameDataModel
{
    [Serializable]
    public class ChapterData
    {
        #region Fields
        public int ID;
        public string Title;
        public string Description;
        public string Preview;
        public int PersonageID;
        #endregion
    }
}
