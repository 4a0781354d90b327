/*
 * Bit flags for where a point lies relative to a rectangle; sides combine with OR, so Left|Top is
 * 5, and InSide is 0.
 */
namespace DragonBones
{
    internal enum OutCode
    {
        InSide = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }
}
