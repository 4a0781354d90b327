/// <summary>
/// Internal state codes in which HasSymbolAndMatch, 3, equals HasSymbol OR HasMatch.
/// </summary>
enum MatchState
{
    HasSymbol = 1,
    HasMatch = 2,
    HasSymbolAndMatch = 3,
}
