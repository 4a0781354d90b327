/*
 * Defines how a mission describes where to look for its targets: a list of SearchParameter
 * conditions plus a list of FTargetInWorld entries, bundled in a QuestSearchParameter.
 * QuestDataJsonParser.GetSearchParameters builds these from a mission's flist and map nodes.
 */
using System;
using System.Collections.Generic;

namespace GameDataModel {
    [Serializable]
    public class SearchParameter {
        /// <summary>
        /// NOT_SET (-1) marks a field that was never filled. It is distinct from NOWHERE (0).
        /// </summary>
        public const int NOT_SET = -1;
		public const int NOWHERE = 0;
		public const int ISLANDS = 1;
        public const int SHOP = 2;
        public const int STOCK = 3;
		public const int COLLECTION = 4;
		public const int ZONE = 5;

        public int condition = NOT_SET;
        public int target = NOT_SET;
        public string additional = String.Empty;

        /// <summary>
        /// Because every argument has a default, a parameterless call works. The parser uses one
        /// and then assigns the fields one by one.
        /// </summary>
        public SearchParameter(int condition = NOT_SET, int target = NOT_SET, string additional = "") {
            this.condition = condition;
            this.target = target;
            this.additional = additional;
        }
    }

    [Serializable]
    public class FTargetInWorld {
        /// <summary>
        /// Target defaults to NOT_SET. The parser sets only Target, so NeedHighlight and
        /// NeedFoundByType stay false for parsed entries.
        /// </summary>
        public int Target = SearchParameter.NOT_SET;
        public bool NeedHighlight;
        public bool NeedFoundByType;

        public FTargetInWorld(int Target = SearchParameter.NOT_SET, bool NeedHighlight = false, bool NeedFoundByType = false) {
            this.Target = Target;
            this.NeedHighlight = NeedHighlight;
            this.NeedFoundByType = NeedFoundByType;
        }
    }

    [Serializable]
    public class QuestSearchParameter {
        public List<SearchParameter> List;
        public List<FTargetInWorld> TargetsInWorld;

        public QuestSearchParameter(List<SearchParameter> List, List<FTargetInWorld> TargetsInWorld) {
            this.List = List;
            this.TargetsInWorld = TargetsInWorld;
        }
    }
}
