namespace UserSaveExtensions
{
    /// <summary>
    /// The parts of the user save (PlayerPrefs "User"), one per key; GetSaveName gives each its key
    /// and SaveManager.GetObjectForSave its value.
    /// </summary>
    public enum UserSaveType
    {
        Stock,
        Shop,
        ShipHold,
        HoldLevel,
        OpenWorlds,
        Levels,
        Quests,
        Actions,
        Bigsale,
        Sale,
        Energy,
        IsTutorial,
        IsTutorialComplete,
        OpenedChapter,
        ShowRateWind,
        ShowFbWind,
        NewUpdateQuests,
        HeroView,
        Advertising,
        CurrentOrderData,
        Pinata,
        Retention,
        FriendsViral,
        Achievements,
        Leaderboards,
        CalendarGifts,
        CollectedReward
    }
}
