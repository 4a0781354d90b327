/// <summary>
/// The four leaderboards: hut material, orders, owl catching and animals.
/// </summary>
public enum LeaderboardType
{
    HutMaterial,
    Order,
    CatchOwl,
    Animal
}
