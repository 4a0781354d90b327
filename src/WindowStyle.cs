/// <summary>
/// Window colour styles; NormalStyle is 0, the default.
/// </summary>
public enum WindowStyle
{
    NormalStyle = 0,
    PinkStyle = 1
}
