// Stands in for Unity's physics module: Collider (+ Box/Capsule/Sphere), Collider2D (+ Box/Capsule/Circle),
// Rigidbody, Rigidbody2D, ForceMode2D, Physics, Physics2D, RaycastHit and LayerMask. Colliders and bodies hold their
// settings (the 2D step, Physics2DStep.cs, moves bodies and reports trigger contacts of boxes, circles and capsules; the
// 3D step, PhysicsTriggerStep.cs, reports trigger contacts). The queries test the active, enabled colliders of the
// loaded scenes on the layers of the mask, in world space from their transforms: rays against boxes, spheres and
// capsules (nearest first; a ray that starts inside a collider does not hit it, as in Unity), points against 2D boxes
// and circles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, and the project's own (its tag manager is not at hand) in user slots from 8:
		// the layers the game's code names. Any other name is no layer (-1), as in Unity.
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "World", 8 }, { "Ground", 9 }, { "Unit", 10 }
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public struct RaycastHit
	{
		private Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			m_Collider = collider;
			this.point = point;
			this.distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get; set; }
		internal float distance { get; private set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		/// <summary>Every collider the ray meets within the distance, nearest first (Unity leaves the order open).</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Query<Collider>(layerMask))
			{
				float distance;
				if (collider.enabled && collider.Raycast(ray, out distance) && distance <= maxDistance)
					hits.Add(new RaycastHit(collider, ray.origin + ray.direction * distance, distance));
			}
			return hits.OrderBy(hit => hit.distance).ToArray();
		}

		/// <summary>The scene's components of the type on active objects, on the mask's layers.</summary>
		internal static IEnumerable<T> Query<T>(int layerMask) where T : Component
		{
			return Object.Snapshot().OfType<T>().Where(c => Object.IsFindable(c) && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		internal static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		/// <summary>Where a ray from outside enters a sphere.</summary>
		internal static bool RaySphere(Ray ray, Vector3 center, float radius, out float distance)
		{
			Vector3 m = ray.origin - center;
			float b = Dot(m, ray.direction);
			float c = Dot(m, m) - radius * radius;
			float discriminant = b * b - c;
			distance = -b - Mathf.Sqrt(Mathf.Max(discriminant, 0f));
			return c > 0f && discriminant >= 0f && distance >= 0f;
		}

		internal static float MaxAbs(float a, float b)
		{
			return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
		}
	}

	public class Physics2D
	{
		/// <summary>A collider (the first found) that holds the point, on the mask's layers.</summary>
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return Physics.Query<Collider2D>(layerMask).FirstOrDefault(collider => collider.enabled && collider.OverlapPoint(point));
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

		public bool isTrigger { get; set; }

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

		/// <summary>Where a ray from outside enters the collider.</summary>
		internal virtual bool Raycast(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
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

		// The ray in the box's own frame (the same ray parameter, as the frame change is affine), met slab by slab.
		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 origin = transform.InverseTransformPoint(ray.origin) - m_Center;
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - transform.InverseTransformPoint(ray.origin);
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z }, half = { m_Size.x / 2f, m_Size.y / 2f, m_Size.z / 2f };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				half[i] = Mathf.Abs(half[i]);
				if (d[i] == 0f)
				{
					if (Mathf.Abs(o[i]) > half[i])
						near = float.PositiveInfinity;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				near = Mathf.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near >= 0f && near <= far;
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

		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 scale = transform.lossyScale;
			return Physics.RaySphere(ray, transform.TransformPoint(m_Center), m_Radius * Mathf.Max(Physics.MaxAbs(scale.x, scale.y), Mathf.Abs(scale.z)), out distance);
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

		// A cylinder along the transform's up between two end spheres.
		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 scale = transform.lossyScale;
			float radius = m_Radius * Physics.MaxAbs(scale.x, scale.z);
			float half = Mathf.Max(m_Height * Mathf.Abs(scale.y) / 2f - radius, 0f);
			Vector3 axis = transform.rotation * Vector3.up;
			Vector3 bottom = transform.TransformPoint(m_Center) - axis * half;
			distance = float.PositiveInfinity;
			float t;
			foreach (Vector3 end in new[] { bottom, bottom + axis * (2f * half) })
				if (Physics.RaySphere(ray, end, radius, out t))
					distance = Math.Min(distance, t);
			Vector3 m = ray.origin - bottom;
			Vector3 mSide = m - axis * Physics.Dot(m, axis), dSide = ray.direction - axis * Physics.Dot(ray.direction, axis);
			float a = Physics.Dot(dSide, dSide), b = Physics.Dot(dSide, mSide), c = Physics.Dot(mSide, mSide) - radius * radius;
			if (a > 0f && b * b - a * c >= 0f)
			{
				t = (-b - Mathf.Sqrt(b * b - a * c)) / a;
				float along = Physics.Dot(m + ray.direction * t, axis);
				if (c > 0f && t >= 0f && along >= 0f && along <= 2f * half)
					distance = Math.Min(distance, t);
			}
			return distance < float.PositiveInfinity;
		}
	}

	public class Collider2D : Behaviour
	{
		private Vector2 m_Offset;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public bool isTrigger { get; set; }

		internal virtual bool OverlapPoint(Vector2 point)
		{
			return false;
		}

		/// <summary>The 2D step's shape: a rectangle in world space (axis-aligned) widened by a radius on all sides.</summary>
		internal virtual void Rounded(out Vector2 centre, out Vector2 half, out float radius)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 position = transform.position;
			centre = new Vector2(position.x + offset.x * scale.x, position.y + offset.y * scale.y);
			half = Vector2.zero;
			radius = 0f;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		private Vector2 m_Size = Vector2.one;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		// The point in the box's own frame, at the box's depth.
		internal override bool OverlapPoint(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Mathf.Abs(local.x - offset.x) <= Mathf.Abs(m_Size.x) / 2f && Mathf.Abs(local.y - offset.y) <= Mathf.Abs(m_Size.y) / 2f;
		}

		internal override void Rounded(out Vector2 centre, out Vector2 half, out float radius)
		{
			base.Rounded(out centre, out half, out radius);
			Vector3 scale = transform.lossyScale;
			half = new Vector2(Mathf.Abs(m_Size.x * scale.x) / 2f, Mathf.Abs(m_Size.y * scale.y) / 2f);
		}
	}

	public sealed class CapsuleCollider2D : Collider2D
	{
		// Unity's default capsule (the code never sets one): upright, 0.5 wide and 1 high, so a segment of 0.5 with
		// half circles of radius 0.25 at its ends, scaled by the transform.
		internal override void Rounded(out Vector2 centre, out Vector2 half, out float radius)
		{
			base.Rounded(out centre, out half, out radius);
			Vector3 scale = transform.lossyScale;
			radius = 0.25f * Mathf.Abs(scale.x);
			half = new Vector2(0f, Mathf.Max(0.5f * Mathf.Abs(scale.y) - radius, 0f));
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		// Unity's default radius (the code never sets one), scaled by the larger of the transform's x and y.
		internal override bool OverlapPoint(Vector2 point)
		{
			Vector3 center = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			Vector3 scale = transform.lossyScale;
			float radius = 0.5f * Physics.MaxAbs(scale.x, scale.y);
			return (point - new Vector2(center.x, center.y)).sqrMagnitude <= radius * radius;
		}

		internal override void Rounded(out Vector2 centre, out Vector2 half, out float radius)
		{
			base.Rounded(out centre, out half, out radius);
			Vector3 scale = transform.lossyScale;
			radius = 0.5f * Physics.MaxAbs(scale.x, scale.y);
		}
	}

	// Its presence lets its colliders' trigger contacts be reported (PhysicsTriggerStep); it moves only with its transform.
	public sealed class Rigidbody : Component
	{
	}

	// Holds its velocity; forces change the velocity at once, and the 2D step (Physics2DStep) moves the body unless it
	// is kinematic. Its position is the transform's (setting it moves the object there).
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
		public bool isKinematic { get; set; }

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
