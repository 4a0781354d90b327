/// <summary>
/// Bank product sids in two contiguous runs: coin packs use 278 to 283 and diamond packs use 284 to
/// 289.
/// </summary>
public enum BankItemSid
{
    HandfulOfCoins = 278,
    ChaliceOfCoins = 279,
    PurseOfCoins = 280,
    BagOfCoins = 281,
    SackOfCoins = 282,
    PotOfCoins = 283,
    HandfulOfDiamonds = 284,
    ChaliceOfDiamonds = 285,
    PurseOfDiamonds = 286,
    BagOfDiamonds = 287,
    SackOfDiamonds = 288,
    PotOfDiamonds = 289
}
