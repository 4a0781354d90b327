/// <summary>
/// Lock switching modes; None is 0, the default value.
/// </summary>
public enum LockSwitchingMode
{
	None = 0,
	Lock = 1,
	Unlock = 2,
}
