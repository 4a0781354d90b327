/// <summary>
/// Pinata UI is either idle or active; Idle is the default.
/// </summary>
public enum PinataUIState
{
    Idle,
    Active
}
