/*
 * Offset modes, and the internal tween states None, Once and Always, coded 0 to 2.
 */
namespace DragonBones
{
    public enum OffsetMode
    {
        None,

        Additive,

        Override
    }

    internal enum TweenState
    {
        None = 0,
        Once = 1,
        Always = 2
    }
}
