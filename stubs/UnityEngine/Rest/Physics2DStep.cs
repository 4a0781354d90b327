// Stands in for the step of Unity's 2D physics engine that runs after each FixedUpdate: bodies (Rigidbody2D) on
// active objects fall with the default gravity and move by their velocity; when two box colliders (BoxCollider2D,
// enabled, on active objects, one of them with a body) start to overlap, the scripts on each collider's object get
// OnTriggerEnter2D with the other collider. Every contact is a trigger contact (no bounce); boxes are axis-aligned;
// other shapes take no part in contacts.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Physics2DStep
	{
		static readonly Vector2 gravity = new Vector2(0f, -9.81f);
		static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static readonly List<BoxCollider2D> boxes = new List<BoxCollider2D>();
		static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		/// <summary>A body or box made (Lifecycle.CreateComponent).</summary>
		internal static void Add(Component part)
		{
			if (part is Rigidbody2D)
				bodies.Add((Rigidbody2D)part);
			else if (part is BoxCollider2D)
				boxes.Add((BoxCollider2D)part);
		}

		internal static void Simulate(float step)
		{
			bodies.RemoveAll(body => body.destroyed);
			boxes.RemoveAll(box => box.destroyed);
			touching.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
			foreach (Rigidbody2D body in bodies.ToArray())
				if (body.gameObject.activeInHierarchy)
				{
					body.velocity = body.velocity + gravity * step;
					body.position = body.position + body.velocity * step;
				}
			BoxCollider2D[] now = boxes.ToArray();
			for (int i = 0; i < now.Length; i++)
				for (int j = i + 1; j < now.Length; j++)
				{
					BoxCollider2D a = now[i], b = now[j];
					if (!Touch(a, b))
						touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						Messages.SendToScripts(a.gameObject, "OnTriggerEnter2D", b);
						Messages.SendToScripts(b.gameObject, "OnTriggerEnter2D", a);
					}
				}
		}

		static bool Touch(BoxCollider2D a, BoxCollider2D b)
		{
			if (!Live(a) || !Live(b) || a.gameObject == b.gameObject
				|| (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null))
				return false;
			Vector2 centreA, halfA, centreB, halfB;
			Box(a, out centreA, out halfA);
			Box(b, out centreB, out halfB);
			return Mathf.Abs(centreA.x - centreB.x) < halfA.x + halfB.x && Mathf.Abs(centreA.y - centreB.y) < halfA.y + halfB.y;
		}

		static bool Live(BoxCollider2D box)
		{
			return !box.destroyed && box.enabled && box.gameObject.activeInHierarchy;
		}

		static void Box(BoxCollider2D box, out Vector2 centre, out Vector2 half)
		{
			Vector3 scale = box.transform.lossyScale;
			Vector3 position = box.transform.position;
			centre = new Vector2(position.x + box.offset.x * scale.x, position.y + box.offset.y * scale.y);
			half = new Vector2(Mathf.Abs(box.size.x * scale.x) / 2f, Mathf.Abs(box.size.y * scale.y) / 2f);
		}
	}
}
