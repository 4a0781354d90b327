/// <summary>
/// Zone ids of grid cells nobody walks to.
/// </summary>
public static class NonWalk
{
	/// <summary>
	/// Off the island: a map cell of 0 (Island.InitGrid).
	/// </summary>
	public const int Empty = 0;
}
