using SettlersEngine;

/// <summary>
/// One cell of a path grid for SpatialAStar: Island, LocalGrid and BearPathService copy their grid
/// cells into these, and found paths come back as lists of them (X, Y are grid coordinates).
/// </summary>
public class MyPathNode : IPathNode<object>
{
	public int X;
	public int Y;
	public bool IsWall;
	/// <summary>
	/// Copied from GridNode; a cell that is no wall is walkable anyway, so the search reads IsWall.
	/// </summary>
	public bool isWalkable;

	public MyPathNode()
	{
	}

	public MyPathNode(int x, int y)
	{
		X = x;
		Y = y;
	}

	public bool IsWalkable(object inContext)
	{
		return !IsWall;
	}
}
