/*
 * DragonBones action kinds with explicit codes: Play is 0, Frame is 10 and Sound is 11.
 */
namespace DragonBones
{
    public enum ActionType
    {
        Play = 0,
        Frame = 10,
        Sound = 11
    }
}
