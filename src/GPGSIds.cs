/// <summary>
/// Game-service ids as const strings: twenty achievements and four leaderboards, mixed in no order.
/// These match the member counts of AchievementType and LeaderboardType. Achievement constants
/// begin with achievement_ and leaderboard constants with leaderboard_. Being const, each value is
/// compiled directly into the code that reads it.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Each value is the upper-case form of the constant's name followed by _ID.
    /// </summary>
    public const string achievement_spender = "ACHIEVEMENT_SPENDER_ID";
    public const string achievement_neighborhood_power = "ACHIEVEMENT_NEIGHBORHOOD_POWER_ID";
    /// <summary>
    /// The first of the four leaderboard ids; the others follow further down among the achievement
    /// ids.
    /// </summary>
    public const string leaderboard_dream_world_legend = "LEADERBOARD_DREAM_WORLD_LEGEND_ID";
    public const string achievement_legendary_chef = "ACHIEVEMENT_LEGENDARY_CHEF_ID";
    public const string leaderboard_dream_catcher = "LEADERBOARD_DREAM_CATCHER_ID";
    public const string achievement_lovely_guest = "ACHIEVEMENT_LOVELY_GUEST_ID";
    public const string achievement_order_first_of_all = "ACHIEVEMENT_ORDER_FIRST_OF_ALL_ID";
    public const string achievement_legendary_stockbreeder = "ACHIEVEMENT_LEGENDARY_STOCKBREEDER_ID";
    public const string achievement_bear_gathering = "ACHIEVEMENT_BEAR_GATHERING_ID";
    public const string achievement_dreams_in_clouds = "ACHIEVEMENT_DREAMS_IN_CLOUDS_ID";
    public const string achievement_legendary_gardener = "ACHIEVEMENT_LEGENDARY_GARDENER_ID";
    public const string achievement_bears_best_friend = "ACHIEVEMENT_BEARS_BEST_FRIEND_ID";
    public const string achievement_my_neighbor_bear = "ACHIEVEMENT_MY_NEIGHBOR_BEAR_ID";
    public const string achievement_lord_of_the_jam = "ACHIEVEMENT_LORD_OF_THE_JAM_ID";
    public const string achievement_legendary_master = "ACHIEVEMENT_LEGENDARY_MASTER_ID";
    public const string achievement_legendary_decorator = "ACHIEVEMENT_LEGENDARY_DECORATOR_ID";
    public const string achievement_best_friend = "ACHIEVEMENT_BEST_FRIEND_ID";
    public const string achievement_legendary_farmer = "ACHIEVEMENT_LEGENDARY_FARMER_ID";
    public const string leaderboard_master_of_dreams = "LEADERBOARD_MASTER_OF_DREAMS_ID";
    public const string achievement_dreams_borders = "ACHIEVEMENT_DREAMS_BORDERS_ID";
    public const string achievement_mysteries_keeper = "ACHIEVEMENT_MYSTERIES_KEEPER_ID";
    public const string leaderboard_charmed_fantasy = "LEADERBOARD_CHARMED_FANTASY_ID";
    public const string achievement_legendary_collector = "ACHIEVEMENT_LEGENDARY_COLLECTOR_ID";
    public const string achievement_experienced_dreamer = "ACHIEVEMENT_EXPERIENCED_DREAMER_ID";
}
