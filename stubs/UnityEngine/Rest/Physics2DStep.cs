// Stands in for the step of Unity's 2D physics engine that runs after each FixedUpdate: bodies (Rigidbody2D, not
// kinematic) on active objects fall with the default gravity and move by their velocity; when two colliders (boxes, circles and
// capsules, enabled, on active objects, one of them a trigger and one of them with a body) start to overlap, the scripts on
// each collider's object get OnTriggerEnter2D with the other collider. Only trigger contacts are reported (no bounce);
// the shapes are axis-aligned (Collider2D.Rounded).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Physics2DStep
	{
		static readonly Vector2 gravity = new Vector2(0f, -9.81f);
		static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static readonly List<Collider2D> colliders = new List<Collider2D>();
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>A body or collider made (Lifecycle.CreateComponent).</summary>
		internal static void Add(Component part)
		{
			if (part is Rigidbody2D)
				bodies.Add((Rigidbody2D)part);
			else if (part is Collider2D)
				colliders.Add((Collider2D)part);
		}

		internal static void Simulate(float step)
		{
			bodies.RemoveAll(body => body.destroyed);
			colliders.RemoveAll(collider => collider.destroyed);
			touching.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
			foreach (Rigidbody2D body in bodies.ToArray())
				if (body.gameObject.activeInHierarchy && !body.isKinematic)
				{
					body.velocity = body.velocity + gravity * step;
					body.position = body.position + body.velocity * step;
				}
			Collider2D[] now = colliders.ToArray();
			for (int i = 0; i < now.Length; i++)
				for (int j = i + 1; j < now.Length; j++)
				{
					Collider2D a = now[i], b = now[j];
					if (!Touch(a, b))
						touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						Messages.SendToScripts(a.gameObject, "OnTriggerEnter2D", b);
						Messages.SendToScripts(b.gameObject, "OnTriggerEnter2D", a);
					}
				}
		}

		static bool Touch(Collider2D a, Collider2D b)
		{
			if (!Live(a) || !Live(b) || a.gameObject == b.gameObject || (!a.isTrigger && !b.isTrigger)
				|| (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null))
				return false;
			Vector2 centreA, halfA, centreB, halfB;
			float radiusA, radiusB;
			a.Rounded(out centreA, out halfA, out radiusA);
			b.Rounded(out centreB, out halfB, out radiusB);
			// the gaps between the two rectangles along x and y (negative where they overlap); the radii must bridge them
			float gapX = Mathf.Abs(centreA.x - centreB.x) - halfA.x - halfB.x, gapY = Mathf.Abs(centreA.y - centreB.y) - halfA.y - halfB.y;
			float reach = radiusA + radiusB;
			return gapX < reach && gapY < reach && (gapX <= 0f || gapY <= 0f || gapX * gapX + gapY * gapY < reach * reach);
		}

		static bool Live(Collider2D collider)
		{
			return !collider.destroyed && collider.enabled && collider.gameObject.activeInHierarchy;
		}
	}
}
