// Stand-in for UnityEngine.Object (Unity engine core): identity, name, Unity's null semantics
// (a destroyed object compares equal to null), Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		internal static readonly Dictionary<int, Object> liveObjects = new Dictionary<int, Object>();

		internal int instanceId;
		internal bool destroyed;
		internal bool destroying;
		internal string objectName = "";

		public Object()
		{
			lock (liveObjects)
			{
				instanceId = ++nextInstanceId;
				liveObjects[instanceId] = this;
			}
		}

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName() { return objectName; }
		internal virtual void SetObjectName(string value) { objectName = value; }

		/// <summary>True while the object exists as far as Unity's null checks are concerned.</summary>
		internal virtual bool IsAlive() { return !destroyed; }

		static bool IsNull(Object o)
		{
			return (object)o == null || !o.IsAlive();
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override string ToString()
		{
			if (!IsAlive())
				return "null";
			return name + " (" + GetType().FullName + ")";
		}

		// ---------------- Instantiate ----------------

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)ObjectCloner.Clone(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)ObjectCloner.Clone(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)ObjectCloner.Clone(original, parent, worldPositionStays, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)ObjectCloner.Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)ObjectCloner.Clone(original, parent, true, position, rotation);
		}

		// ---------------- Destroy ----------------

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			obj.OnDestroyObject();
		}

		/// <summary>A field-by-field copy registered as a new object (Instantiate of plain assets).</summary>
		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			lock (liveObjects)
			{
				copy.instanceId = ++nextInstanceId;
				liveObjects[copy.instanceId] = copy;
			}
			return copy;
		}

		/// <summary>Runs the engine side of destroying: messages, detaching, marking dead.</summary>
		internal virtual void OnDestroyObject()
		{
			MarkDestroyed();
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			lock (liveObjects)
				liveObjects.Remove(instanceId);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
				return;
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go == null)
				return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.sceneHandle = SceneRegistry.DontDestroyOnLoadScene;
		}

		// ---------------- Find ----------------

		internal static List<Object> Snapshot()
		{
			lock (liveObjects)
				return liveObjects.Values.ToList();
		}

		/// <summary>Unity's FindObjectOfType rule: scene objects that are active (components on active objects), or loaded non-scene objects.</summary>
		internal static bool IsFindable(Object o)
		{
			if (!o.IsAlive())
				return false;
			Component c = o as Component;
			if ((object)c != null)
				return c.gameObjectRef != null && c.gameObjectRef.IsInScene && c.gameObjectRef.activeInHierarchy;
			GameObject g = o as GameObject;
			if ((object)g != null)
				return g.IsInScene && g.activeInHierarchy;
			return o is ScriptableObject;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Snapshot())
				if (type.IsInstanceOfType(o) && IsFindable(o))
					return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}
}
