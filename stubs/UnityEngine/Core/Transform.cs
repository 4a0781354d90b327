// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform (Unity engine core):
// the parent/child hierarchy and local/world position, rotation and scale with real arithmetic.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue = Vector3.zero;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		protected internal Transform()
		{
		}

		// ---------------- hierarchy ----------------

		public Transform parent
		{
			get { return parentRef; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRef != null)
					t = t.parentRef;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count)
				throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			// A copy, so code that reparents or destroys children while looping does not break the loop.
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentRef)
				return;
			for (Transform p = parent; p != null; p = p.parentRef)
				if (p == this)
				{
					Debug.LogError("Cannot set the parent of " + name + " to one of its own children.");
					return;
				}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			GameObject go = gameObjectRef;
			SceneRegistry.SceneData oldScene = go.Scene;

			if (parentRef != null)
				parentRef.children.Remove(this);
			parentRef = parent;
			if (parent != null)
				parent.children.Add(this);
			else
				go.sceneHandle = oldScene;

			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				localScaleValue = new Vector3(SafeDiv(worldScale.x, ps.x), SafeDiv(worldScale.y, ps.y), SafeDiv(worldScale.z, ps.z));
			}
			Lifecycle.RefreshTree(go);
		}

		public int GetSiblingIndex()
		{
			return parentRef != null ? parentRef.children.IndexOf(this) : SceneRegistry.RootSiblingIndex(this);
		}

		public void SetSiblingIndex(int index)
		{
			// In this stub a root transform keeps its place, while Unity moves the object among
			// the scene's root objects. GetSiblingIndex still reports a root's index from the
			// scene registry.
			if (parentRef == null)
				return;
			List<Transform> list = parentRef.children;
			list.Remove(this);
			if (index < 0)
				index = 0;
			if (index > list.Count)
				index = list.Count;
			list.Insert(index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		// ---------------- local values ----------------

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value.Normalized(); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAnglesValue; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		// ---------------- world values ----------------

		public Vector3 position
		{
			get { return parentRef != null ? parentRef.TransformPoint(localPositionValue) : localPositionValue; }
			set { localPositionValue = parentRef != null ? parentRef.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentRef != null ? Quaternion.Mul(parentRef.rotation, localRotationValue) : localRotationValue; }
			set { localRotationValue = (parentRef != null ? Quaternion.Mul(Quaternion.InverseOf(parentRef.rotation), value) : value).Normalized(); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAnglesValue; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScaleValue;
				// Each axis is multiplied by the ancestors' scale on that same axis, ignoring
				// rotation. Unity derives lossyScale from the world matrix. Take a parent scaled
				// (2, 1, 1) with a child turned 90 degrees about z at unit scale: Unity gives
				// about (1, 2, 1), but this stub gives (2, 1, 1).
				for (Transform p = parentRef; p != null; p = p.parentRef)
					s = new Vector3(s.x * p.localScaleValue.x, s.y * p.localScaleValue.y, s.z * p.localScaleValue.z);
				return s;
			}
		}

		/// <summary>Local point of this transform to world space.</summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = position;
			for (Transform t = this; t != null; t = t.parentRef)
			{
				Vector3 s = t.localScaleValue;
				p = t.localRotationValue * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPositionValue;
			}
			return p;
		}

		/// <summary>World point to the local space of this transform.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentRef != null ? parentRef.InverseTransformPoint(position) : position;
			p = Quaternion.InverseOf(localRotationValue) * (p - localPositionValue);
			Vector3 s = localScaleValue;
			return new Vector3(SafeDiv(p.x, s.x), SafeDiv(p.y, s.y), SafeDiv(p.z, s.z));
		}

		static float SafeDiv(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// ---------------- movement ----------------

		public void Rotate(Vector3 eulers)
		{
			localRotation = Quaternion.Mul(localRotationValue, Quaternion.Euler(eulers));
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Rect rectValue;

		public Rect rect
		{
			get { return rectValue; }
		}
	}
}
