namespace SearchUnit
{
    /// <summary>
    /// What a help request does to the unit it finds (Null: nothing, the help opens a window).
    /// </summary>
    public enum ActionEnum
    {
        Null,
        Default,
        Collect,
        Craft,
        Boost,
        Upgrade
    }
}
