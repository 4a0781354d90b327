/*
 * Read-only pair of friend id and data, plus a comparer that puts Id "1" first and otherwise sorts
 * by descending level. Equal levels return 0, and List.Sort is unstable, so their input order is
 * not kept.
 */
using System.Collections.Generic;

public class NeighborData {
    private string id;
    private InGameFriendData data;

    public NeighborData(string id, InGameFriendData data) {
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

public class NeighborSort : IComparer<NeighborData> {
    public int Compare(NeighborData data1, NeighborData data2) {
        var result = 0;
        // If both ids are "1", the result is -1 either way.
        if (data1.Id == "1") {
            return -1;
        }
        if (data2.Id == "1") {
            return 1;
        }
        if (data1.Data.level > data2.Data.level) {
            result = -1;
        }
        else if (data1.Data.level < data2.Data.level) {
            result = 1;
        }
        return result;
    }
}
