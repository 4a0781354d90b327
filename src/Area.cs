using System;
using UnityEngine;

/// <summary>
/// A unit's footprint in grid cells: x is the width ("w" in the tables), y the height ("h").
/// </summary>
[Serializable]
public class Area
{
	public int x;
	public int y;

	public Area()
	{
	}

	public Area(int w, int h)
	{
		x = w;
		y = h;
	}

	public static Vector2 AreaToVector2(Area area)
	{
		return new Vector2(area.x, area.y);
	}
}
