/// <summary>
/// Three kinds of ad action: Default, SpeedUp and Reward, numbered 0 to 2.
/// </summary>
public enum AdsActionType
{
    Default,
    SpeedUp,
    Reward
}
