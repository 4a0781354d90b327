/// <summary>
/// Eighteen kinds of simple message window; Default, declared first, is 0.
/// </summary>
public enum SimpleWindowType
{
    Default,
    BirdsHelp,
    Territory,
    LevelCraft,
    LevelPlant,
    Gift,
    Stock,
    Shop,
    Update,
    ClearCache,
    Reload,
    WindowError,
    MessageCallback,
    MessageDelay,
    WrongMail,
    InventoryIsFull,
    Error,
    NotFound
}
