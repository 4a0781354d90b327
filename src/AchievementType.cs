/// <summary>
/// Twenty kinds of player achievement; IService takes one to read or set achievement progress.
/// </summary>
public enum AchievementType
{
    HutFood,
    Animal,
    CraftFood,
    Collection,
    CraftMaterial,
    Decor,
    Tree,
    Field,
    CraftTreasure,
    GuestAction,
    Neighbors,
    TakeFullOneResource,
    Resource,
    LevelUp,
    CraftJam,
    OpenZone,
    Crystal,
    CatchCloud,
    VisitGame,
    Gift,
}
