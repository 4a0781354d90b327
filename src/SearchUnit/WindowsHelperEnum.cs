namespace SearchUnit
{
    /// <summary>
    /// The window a help request opens (Null: none, the help acts on a unit).
    /// </summary>
    public enum WindowsHelperEnum
    {
        Null,
        ShopWindow,
        LumiosHelp,
        Toucans,
        Map,
        Stock,
        BackPack,
        Collection,
        GuestKickHelp,
        Tradeshop
    }
}
