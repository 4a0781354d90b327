/*
 * Grid cell that records a zone id, a wall flag and the units standing on it. GetItems always
 * returns a new empty array, so Wind.MakeWind finds nothing to use on these nodes.
 */
using Core.Territory.AdditionalEffects;

public class GridNode : IGridNode
{
    public GridNode(int setId, bool setWall)
    {
        zoneId = setId;
        IsWall = setWall;

        obj = new System.Collections.Generic.List<Unit>();
    }

    public int zoneId;

    private bool isWall;

    public bool isWalkable;


    public System.Collections.Generic.List<Unit> obj;

    public bool IsWall
    {
        get { return isWall; }
        set { isWall = value; }
    }

    public IGridItem[] GetItems()
    {
        return new IGridItem[0];
    }
}
