/// <summary>
/// Statistic categories with lower-case members; none is 0, the default.
/// </summary>
public enum StatisticType
{
    none,
    total,
    actions,
    objects,
    fb,
    session,
    crafts,
    unityads
}
