/*
 * Same id/data pair and comparer as NeighborData, for the NeighborDataNew type: Id "1" first, then
 * higher levels first.
 */
using System.Collections.Generic;

public class NeighborDataNew {
    private string id;
    private InGameFriendData data;

    public NeighborDataNew(string id, InGameFriendData data) {
        this.id = id;
        this.data = data;
    }

    public string Id {
        get { return id; }
    }

    public InGameFriendData Data {
        get { return data; }
    }
}

public class NeighborSortNew : IComparer<NeighborDataNew> {
    public int Compare(NeighborDataNew data1, NeighborDataNew data2) {
        var result = 0;
        if (data1.Id == "1") {
            return -1;
        }
        if (data2.Id == "1") {
            return 1;
        }
        // E.g. levels 5 and 3 give -1, so level 5 sorts first; equal levels give 0.
        if (data1.Data.level > data2.Data.level) {
            result = -1;
        }
        else if (data1.Data.level < data2.Data.level) {
            result = 1;
        }
        return result;
    }
}
