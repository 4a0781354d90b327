/// <summary>
/// Tile axis X or Y, with NULL as a third value.
/// </summary>
public enum TileDirection
{
	X,
	Y,
	NULL
}
