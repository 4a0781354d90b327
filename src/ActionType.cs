/// <summary>
/// Kinds of offer with explicit codes; code 9 is unassigned, so the codes jump from 8 to 10.
/// </summary>
public enum ActionType
{
    Promo = 0,
    Unique = 1,
    Premium = 2,
    Disposable = 3,
    VIP = 4,
    Unlimited = 5,
    Temporary = 6,
    Bank = 7,
    ToReturn = 8,
    Bigsale = 10,
    Sales = 11,
    Bulks = 12
}
