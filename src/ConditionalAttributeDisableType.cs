/// <summary>
/// Two modes for a conditional attribute's effect: Hidden and Disabled.
/// </summary>
public enum ConditionalAttributeDisableType
{
    Hidden,
    Disabled
}
