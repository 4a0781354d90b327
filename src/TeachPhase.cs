/// <summary>
/// Whether teaching is on; TEACH is 0, the default.
/// </summary>
public enum TeachPhase
{
	TEACH = 0,
	NOT_TEACH = 1
}
