/// <summary>
/// How much of the interface is shown, from Full at 0 to None at 4.
/// </summary>
public enum InterfaceState
{
    Full = 0,
    AllTop = 1,
    TopLeftOnly = 2,
    TopLeftAndRight = 3,
    None = 4
}
