// Stands in for the trigger contacts of Unity's 3D physics engine, reported in its step after each FixedUpdate:
// when two colliders (enabled, on active scene objects, not on one body) start to overlap, one of them a trigger
// (isTrigger) and one of them with a Rigidbody on its object or above, the scripts on each collider's object get
// OnTriggerEnter with the other collider, and OnTriggerExit when they stop overlapping (none when one of them is
// disabled, deactivated or destroyed, as in Unity). Shapes are their world-space bounds (Collider.bounds); nothing
// moves or collides otherwise.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class PhysicsTriggerStep
	{
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>A collider made (Lifecycle.CreateComponent).</summary>
		internal static void Add(Component part)
		{
			if (part is Collider)
				colliders.Add((Collider)part);
		}

		internal static void Simulate()
		{
			colliders.RemoveAll(collider => collider.destroyed);
			touching.RemoveWhere(pair => !Live(pair.Item1) || !Live(pair.Item2));
			foreach ((Collider, Collider) pair in new List<(Collider, Collider)>(touching))
				if (!Touch(pair.Item1, pair.Item2))
				{
					touching.Remove(pair);
					Messages.SendToScripts(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
					Messages.SendToScripts(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
				}
			List<Collider> triggers = colliders.FindAll(collider => collider.isTrigger && Live(collider));
			List<Collider> live = triggers.Count == 0 ? triggers : colliders.FindAll(Live);
			foreach (Collider trigger in triggers)
				foreach (Collider other in live)
				{
					if (other == trigger || (other.isTrigger && touching.Contains((other, trigger))) || !Touch(trigger, other))
						continue;
					if (touching.Add((trigger, other)))
					{
						Messages.SendToScripts(trigger.gameObject, "OnTriggerEnter", other);
						Messages.SendToScripts(other.gameObject, "OnTriggerEnter", trigger);
					}
				}
		}

		static bool Live(Collider collider)
		{
			return !collider.destroyed && collider.enabled && collider.gameObject.IsLive;
		}

		static bool Touch(Collider a, Collider b)
		{
			if (!Live(a) || !Live(b))
				return false;
			Bounds boundsA = a.bounds, boundsB = b.bounds;
			Vector3 gap = boundsA.center - boundsB.center, reach = boundsA.extents + boundsB.extents;
			if (Mathf.Abs(gap.x) >= reach.x || Mathf.Abs(gap.y) >= reach.y || Mathf.Abs(gap.z) >= reach.z)
				return false;
			Rigidbody bodyA = a.GetComponentInParent<Rigidbody>(), bodyB = b.GetComponentInParent<Rigidbody>();
			return (bodyA != null || bodyB != null) && bodyA != bodyB;
		}
	}
}
