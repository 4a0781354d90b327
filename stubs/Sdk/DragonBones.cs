// Stand-in for the classes of the DragonBones Unity runtime (namespace DragonBones) that the game's
// partial copy of it (src/DragonBones/*.cs: enums, delegates and interfaces)
// names: Armature, Animation, EventObject and WorldClock. Those files use them only as types in
// interface signatures (IArmatureProxy, IAnimatable, IEventDispatcher<EventObject>), and nothing
// else in the game uses DragonBones, so the classes carry no members.
namespace DragonBones
{
	public class Armature
	{
	}

	public class Animation
	{
	}

	public class EventObject
	{
	}

	public class WorldClock
	{
	}
}
