// Stand-in for UnityEngine.GameObject (Unity engine core): a named node holding components,
// with active state, tag, layer, component lookups, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a list of components whose first entry is the Transform made in the constructor, and
	/// works out active state, scene and liveness by walking parent Transforms up to the root.
	/// Lookups scan that list in order and pass over destroyed components; child searches walk
	/// SelfAndDescendants depth first, and Find matches a slash path against live objects only.
	/// SetActive and destruction hand the remaining work to Lifecycle.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformRef;
		internal bool activeSelfFlag = true;
		internal SceneRegistry.SceneData sceneHandle;
		string tagValue = "Untagged";
		int layerValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, SceneRegistry.SceneForNewObjects)
		{
		}

		internal GameObject(string name, SceneRegistry.SceneData scene)
		{
			objectName = name ?? "";
			sceneHandle = scene;
			transformRef = new Transform();
			transformRef.gameObjectRef = this;
			components.Add(transformRef);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return transformRef; }
		}

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		/// <summary>Active itself and all its parents are active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfFlag)
					return false;
				Transform p = transformRef.parentRef;
				return p == null || p.gameObjectRef.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public int layer
		{
			get { return layerValue; }
			// Any int is stored here, while Unity reports an error for a layer outside 0 to 31.
			set { layerValue = value; }
		}

		public string tag
		{
			get { return tagValue; }
			set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			return tagValue == tag;
		}

		/// <summary>Root of this object's hierarchy.</summary>
		internal GameObject RootObject
		{
			get { return transformRef.root.gameObjectRef; }
		}

		/// <summary>The scene this object belongs to (the root's scene); null for assets and prefabs.</summary>
		internal SceneRegistry.SceneData Scene
		{
			get { return RootObject.sceneHandle; }
		}

		internal bool IsInScene
		{
			get { return !destroyed && Scene != null; }
		}

		/// <summary>Scripts on this object receive messages (Awake, Update...).</summary>
		internal bool IsLive
		{
			get { return IsInScene && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (destroyed || activeSelfFlag == value)
				return;
			activeSelfFlag = value;
			Lifecycle.RefreshTree(this);
		}

		// ---------------- components ----------------

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			return Lifecycle.AddComponent(this, type, true);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject go in SelfAndDescendants(includeInactive))
			{
				T found = go.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in SelfAndDescendants(includeInactive))
				list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformRef; t != null; t = t.parentRef)
			{
				GameObject go = t.gameObjectRef;
				if (!go.activeInHierarchy)
					continue;
				T found = go.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		/// <summary>This object and its descendants, depth first; inactive branches are skipped unless asked for.</summary>
		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in transformRef.children.ToArray())
				foreach (GameObject go in child.gameObjectRef.SelfAndDescendants(includeInactive))
					yield return go;
		}

		// ---------------- messages ----------------

		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && Messages.Send(mb, methodName))
					received = true;
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---------------- find ----------------

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			string[] parts = name.Split('/');
			bool rootOnly = name.StartsWith("/");
			if (rootOnly)
				parts = parts.Skip(1).ToArray();
			foreach (Object o in Snapshot())
			{
				GameObject go = o as GameObject;
				if (go == null || !go.IsLive)
					continue;
				if (go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.transformRef;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.parentRef;
					if (t == null || t.gameObjectRef.name != parts[i])
					{
						match = false;
						break;
					}
				}
				if (match && rootOnly && t.parentRef != null)
					match = false;
				if (match)
					return go;
			}
			return null;
		}

		internal override void OnDestroyObject()
		{
			if (destroyed)
				return;
			Lifecycle.DestroyGameObject(this);
		}
	}
}
