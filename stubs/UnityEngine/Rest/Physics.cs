// Stands in for Unity's physics module: Collider (+ Box/Capsule/Sphere), Collider2D (+ Box/Capsule/Circle),
// Rigidbody2D, ForceMode2D, Physics, Physics2D, RaycastHit and LayerMask. Colliders and bodies hold their settings
// (the 2D step, Physics2DStep.cs, moves bodies and reports box contacts); every raycast or overlap query hits nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers; the project's own layers (from its tag manager, not at hand) get the
		// user slots 8..31 in the order they are first named, so a name always maps to the same layer.
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		private static int nextUserLayer = 8;

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			lock (layers)
			{
				int layer;
				if (layers.TryGetValue(layerName, out layer))
					return layer;
				if (nextUserLayer > 31)
					return -1;
				layers[layerName] = nextUserLayer;
				return nextUserLayer++;
			}
		}
	}

	public struct RaycastHit
	{
		private Collider m_Collider;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get; set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return new RaycastHit[0];
		}
	}

	public class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return null;
		}
	}

	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	public class Collider : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		// World-space box around the collider: its local extent, moved and scaled by the transform.
		public Bounds bounds
		{
			get
			{
				Vector3 localCenter, localSize;
				LocalBox(out localCenter, out localSize);
				Vector3 scale = transform.lossyScale;
				return new Bounds
				{
					center = transform.TransformPoint(localCenter),
					size = new Vector3(Mathf.Abs(localSize.x * scale.x), Mathf.Abs(localSize.y * scale.y), Mathf.Abs(localSize.z * scale.z))
				};
			}
		}

		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.zero;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_Center;
		private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = m_Size;
		}
	}

	public class SphereCollider : Collider
	{
		private Vector3 m_Center;
		private float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = Vector3.one * (2f * m_Radius);
		}
	}

	public class CapsuleCollider : Collider
	{
		private Vector3 m_Center;
		private float m_Radius = 0.5f;
		private float m_Height = 2f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		// Upright capsule (Unity's default Y direction).
		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = new Vector3(2f * m_Radius, Mathf.Max(m_Height, 2f * m_Radius), 2f * m_Radius);
		}
	}

	public class Collider2D : Behaviour
	{
		private Vector2 m_Offset;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		private Vector2 m_Size = Vector2.one;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
	}

	public sealed class CapsuleCollider2D : Collider2D
	{
	}

	public sealed class CircleCollider2D : Collider2D
	{
	}

	// Holds its velocity; forces change the velocity at once, and the 2D step (Physics2DStep) moves the body.
	// Its position is the transform's (setting it moves the object there).
	public sealed class Rigidbody2D : Component
	{
		private const float mass = 1f;
		private Vector2 m_Velocity;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public void AddForce(Vector2 force)
		{
			m_Velocity = m_Velocity + force * (Time.fixedDeltaTime / mass);
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
		{
			m_Velocity = m_Velocity + (mode == ForceMode2D.Impulse ? force * (1f / mass) : force * (Time.fixedDeltaTime / mass));
		}
	}
}
