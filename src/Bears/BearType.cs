/*
 * Two bear kinds; Usual is 0, the default value, and Donate is 1.
 */
namespace Bears
{
    public enum BearType
    {
        Usual,
        Donate,
    }
}
