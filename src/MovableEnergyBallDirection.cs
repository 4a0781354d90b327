/// <summary>
/// Two directions; Right and Left are aliases with the same values as Forward and Backward.
/// </summary>
public enum MovableEnergyBallDirection
{
    Forward,
    Backward,
    Right = Forward,
    Left = Backward
}
