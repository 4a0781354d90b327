/// <summary>
/// Which axes a random move uses, from none up to all three.
/// </summary>
public enum RandomMoveCoordinates
{
	None = 0,
	XY = 1,
	XZ = 2,
	YZ = 3,
    XYZ = 4
}
