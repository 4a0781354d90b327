// Stand-in for the Unity player's run loop (Unity engine core, internals): message dispatch by name,
// the MonoBehaviour life cycle, coroutines, Invoke, delayed Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Finds and calls script messages (Awake, Update, SendMessage targets...) by name, private ones too.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			lock (cache)
			{
				MethodInfo found;
				if (cache.TryGetValue(key, out found))
					return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
						{
							found = m;
							break;
						}
					if (found != null)
						break;
				}
				cache[key] = found;
				return found;
			}
		}

		/// <summary>Calls the message if the script has it. Exceptions are logged, as Unity does. Returns whether a method was found.</summary>
		internal static bool Send(MonoBehaviour mb, string name, params object[] args)
		{
			int argCount = args == null ? 0 : args.Length;
			MethodInfo m = Find(mb.GetType(), name, argCount);
			if (m == null)
				return false;
			Call(mb, m, args);
			return true;
		}

		/// <summary>Sends the message to every live script on the object, as the physics steps report a contact.</summary>
		internal static void SendToScripts(GameObject go, string name, params object[] args)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (!mb.destroyed)
					Send(mb, name, args);
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(mb, args != null && args.Length > 0 ? args : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !mb.destroyed)
				Coroutines.Start(mb, routine, m.Name);
		}
	}

	/// <summary>Awake/OnEnable/OnDisable/OnDestroy bookkeeping of scripts.</summary>
	internal static class Lifecycle
	{
		/// <summary>Scripts that got Awake, in that order (destroyed ones are dropped lazily).</summary>
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		internal static Component AddComponent(GameObject go, Type type, bool withMessages)
		{
			if (go == null || go.destroyed)
			{
				Debug.LogError("AddComponent on a destroyed GameObject");
				return null;
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(RectTransform) && !(go.transformRef is RectTransform))
				return ReplaceTransform(go);
			if (typeof(Transform).IsAssignableFrom(type))
				return go.transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in rc.Types())
					if (req != null && go.GetComponent(req) == null)
						AddComponent(go, req, withMessages);
			Component c = CreateComponent(go, type);
			if (c != null && withMessages)
				Refresh(c);
			return c;
		}

		/// <summary>Like Unity, adding a RectTransform replaces the object's Transform (same place in the hierarchy).</summary>
		internal static Component ReplaceTransform(GameObject go)
		{
			Transform old = go.transformRef;
			RectTransform rt = new RectTransform();
			rt.gameObjectRef = go;
			rt.localPositionValue = old.localPositionValue;
			rt.localRotationValue = old.localRotationValue;
			rt.localScaleValue = old.localScaleValue;
			rt.parentRef = old.parentRef;
			if (old.parentRef != null)
				old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
			foreach (Transform child in old.children)
			{
				child.parentRef = rt;
				rt.children.Add(child);
			}
			old.children.Clear();
			go.components[go.components.IndexOf(old)] = rt;
			go.transformRef = rt;
			old.MarkDestroyed();
			return rt;
		}

		/// <summary>Constructs the component and attaches it, without messages.</summary>
		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (MissingMethodException e)
			{
				Debug.LogException(e);
				return null;
			}
			c.gameObjectRef = go;
			go.components.Add(c);
			Physics2DStep.Add(c);
			PhysicsTriggerStep.Add(c);
			return c;
		}

		internal static void Refresh(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.destroying || mb.gameObjectRef == null)
				return;
			GameObject go = mb.gameObjectRef;
			if (!mb.awoken && go.IsLive)
			{
				mb.awoken = true;
				behaviours.Add(mb);
				Messages.Send(mb, "Awake");
				if (mb.destroyed)
					return;
			}
			bool shouldEnable = go.IsLive && mb.enabledFlag && mb.awoken;
			if (shouldEnable && !mb.enabledState)
			{
				mb.enabledState = true;
				Messages.Send(mb, "OnEnable");
			}
			else if (!shouldEnable && mb.enabledState)
			{
				mb.enabledState = false;
				Messages.Send(mb, "OnDisable");
			}
			if (!mb.destroyed && !go.IsLive)
				Coroutines.Stop(mb, co => true);
		}

		/// <summary>After a change of active state, parent or scene: messages for the whole subtree.</summary>
		internal static void RefreshTree(GameObject root)
		{
			foreach (GameObject go in root.SelfAndDescendants(true).ToList())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour)
						Refresh(c);
		}

		internal static void BehaviourEnabledChanged(Behaviour b)
		{
			Refresh(b);
		}

		internal static void ComponentGoingAway(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.destroying)
				return;
			mb.destroying = true;
			if (mb.enabledState)
			{
				mb.enabledState = false;
				Messages.Send(mb, "OnDisable");
			}
			if (mb.awoken)
				Messages.Send(mb, "OnDestroy");
			Coroutines.Stop(mb, co => true);
			Invokes.CancelAll(mb);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed || go.destroying)
				return;
			List<GameObject> all = go.SelfAndDescendants(true).ToList();
			foreach (GameObject g in all)
				g.destroying = true;
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray())
					ComponentGoingAway(c);
			Transform t = go.transformRef;
			if (t.parentRef != null)
			{
				t.parentRef.children.Remove(t);
				t.parentRef = null;
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components)
					c.MarkDestroyed();
				g.MarkDestroyed();
			}
		}

		internal static List<MonoBehaviour> LiveBehaviours()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.ToList();
		}
	}

	/// <summary>Runs coroutines between frames.</summary>
	internal static class Coroutines
	{
		internal enum WaitKind { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine, AsyncOperation, Custom }

		internal enum Phase { Update, FixedUpdate, EndOfFrame }

		internal static List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner == null || !owner.gameObjectRef.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.root = routine;
			c.methodName = methodName;
			c.stack.Push(routine);
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner && !c.done && which(c))
					Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
		}

		/// <summary>Runs the coroutine up to its next yield.</summary>
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0)
				{
					Finish(c);
					return;
				}
				IEnumerator e = c.stack.Peek();
				bool moved;
				try
				{
					moved = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(c);
					return;
				}
				if (c.done)
					return;
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object y = e.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null && !(y is CustomYieldInstruction))
				{
					c.stack.Push(nested);
					continue;
				}
				SetWait(c, y);
				return;
			}
		}

		static void SetWait(Coroutine c, object y)
		{
			c.waitTarget = y;
			c.resumeFrame = Time.frameCountValue + 1;
			if (y is WaitForSeconds)
			{
				c.waitKind = WaitKind.Seconds;
				c.resumeTime = Time.timeValue + ((WaitForSeconds)y).seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.waitKind = WaitKind.EndOfFrame;
				if (EngineLoop.inFrame && EngineLoop.phase != Phase.EndOfFrame)
					c.resumeFrame = Time.frameCountValue;
			}
			else if (y is WaitForFixedUpdate)
			{
				c.waitKind = WaitKind.FixedUpdate;
				c.resumeFixedStep = EngineLoop.fixedStepCount + 1;
			}
			else if (y is Coroutine)
				c.waitKind = WaitKind.Coroutine;
			else if (y is AsyncOperation)
				c.waitKind = WaitKind.AsyncOperation;
			else if (y is CustomYieldInstruction)
				c.waitKind = WaitKind.Custom;
			else
				c.waitKind = WaitKind.NextFrame;
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			switch (c.waitKind)
			{
				case WaitKind.EndOfFrame:
					return phase == Phase.EndOfFrame && Time.frameCountValue >= c.resumeFrame;
				case WaitKind.FixedUpdate:
					return phase == Phase.FixedUpdate && EngineLoop.fixedStepCount >= c.resumeFixedStep;
			}
			if (phase != Phase.Update)
				return false;
			switch (c.waitKind)
			{
				case WaitKind.NextFrame:
					return Time.frameCountValue >= c.resumeFrame;
				case WaitKind.Seconds:
					return Time.frameCountValue >= c.resumeFrame && Time.timeValue >= c.resumeTime;
				case WaitKind.Coroutine:
					return ((Coroutine)c.waitTarget).done;
				case WaitKind.AsyncOperation:
					return ((AsyncOperation)c.waitTarget).isDone;
				case WaitKind.Custom:
					try
					{
						return !((CustomYieldInstruction)c.waitTarget).keepWaiting;
					}
					catch (Exception ex)
					{
						Debug.LogException(ex);
						return true;
					}
			}
			return true;
		}

		internal static void Resume(Phase phase)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed || !c.owner.gameObjectRef.IsLive)
				{
					Finish(c);
					continue;
				}
				if (Ready(c, phase))
					Step(c);
			}
		}
	}

	/// <summary>MonoBehaviour.Invoke timers (game time).</summary>
	internal static class Invokes
	{
		internal sealed class Entry
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float time;
			internal float repeatRate;
		}

		internal static List<Entry> entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string methodName, float delay, float repeatRate)
		{
			entries.Add(new Entry { owner = owner, methodName = methodName, time = Time.timeValue + delay, repeatRate = repeatRate });
		}

		internal static void Cancel(MonoBehaviour owner, string methodName)
		{
			entries.RemoveAll(e => e.owner == (object)owner && e.methodName == methodName);
		}

		internal static void CancelAll(MonoBehaviour owner)
		{
			entries.RemoveAll(e => e.owner == (object)owner);
		}

		internal static void Run()
		{
			foreach (Entry e in entries.ToArray())
			{
				if (!entries.Contains(e))
					continue;
				if (e.owner.destroyed)
				{
					entries.Remove(e);
					continue;
				}
				if (Time.timeValue < e.time)
					continue;
				if (e.repeatRate > 0f)
					e.time += e.repeatRate;
				else
					entries.Remove(e);
				MethodInfo m = Messages.Find(e.owner.GetType(), e.methodName, 0);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
				else
					Messages.Call(e.owner, m, null);
			}
		}
	}

	/// <summary>Objects waiting for Destroy(obj) / Destroy(obj, t).</summary>
	internal static class DestroyQueue
	{
		internal static List<KeyValuePair<Object, float>> pending = new List<KeyValuePair<Object, float>>();

		internal static void Add(Object obj, float delay)
		{
			pending.Add(new KeyValuePair<Object, float>(obj, Time.timeValue + Math.Max(0f, delay)));
		}

		internal static void Flush()
		{
			if (pending.Count == 0)
				return;
			List<KeyValuePair<Object, float>> due = pending.Where(p => p.Value <= Time.timeValue).ToList();
			if (due.Count == 0)
				return;
			pending = pending.Where(p => p.Value > Time.timeValue).ToList();
			foreach (var p in due)
				Object.DestroyNow(p.Key);
		}
	}

	/// <summary>Scenes: registered builders, the active scene, loading.</summary>
	internal static class SceneRegistry
	{
		internal sealed class SceneData
		{
			internal string name;
			internal bool isLoaded = true;
			internal float loadTime;
		}

		internal static readonly SceneData DontDestroyOnLoadScene = new SceneData { name = "DontDestroyOnLoad" };
		internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static SceneData active;
		internal static List<AsyncOperation> pending = new List<AsyncOperation>();

		/// <summary>Objects created in code belong to the active scene.</summary>
		internal static SceneData SceneForNewObjects
		{
			get
			{
				if (active == null)
					active = new SceneData { name = "" };
				return active;
			}
		}

		internal static string ActiveName
		{
			get { return active != null ? active.name : ""; }
		}

		internal static int RootSiblingIndex(Transform t)
		{
			SceneData scene = t.gameObjectRef.sceneHandle;
			int index = 0;
			foreach (Object o in Object.Snapshot())
			{
				GameObject go = o as GameObject;
				if (go == null || go.transformRef.parentRef != null || go.sceneHandle != scene)
					continue;
				if (go == t.gameObjectRef)
					return index;
				index++;
			}
			return index;
		}

		static bool Exists(string name)
		{
			if (name != null && builders.ContainsKey(name))
				return true;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		/// <summary>SceneManager.LoadScene: the switch happens at the end of the current frame.</summary>
		internal static void RequestLoad(string name)
		{
			if (!Exists(name))
				return;
			AsyncOperation op = new AsyncOperation();
			op.sceneName = name;
			op.progressValue = 0.9f;
			pending.Add(op);
		}

		internal static AsyncOperation RequestLoadAsync(string name)
		{
			if (!Exists(name))
				return null;
			AsyncOperation op = new AsyncOperation();
			op.sceneName = name;
			pending.Add(op);
			return op;
		}

		/// <summary>Advances pending loads; called once a frame.</summary>
		internal static void ProcessPending()
		{
			foreach (AsyncOperation op in pending.ToArray())
			{
				if (op.progressValue < 0.9f)
				{
					op.progressValue = 0.9f;
					continue;
				}
				if (!op.allowActivation)
					continue;
				pending.Remove(op);
				LoadNow(op.sceneName);
				op.progressValue = 1f;
				op.isDoneValue = true;
			}
		}

		internal static void LoadNow(string name)
		{
			Action build;
			if (!builders.TryGetValue(name, out build))
			{
				Exists(name);
				return;
			}
			SceneData old = active;
			foreach (Object o in Object.Snapshot())
			{
				GameObject go = o as GameObject;
				if (go == null || go.destroyed || go.transformRef.parentRef != null)
					continue;
				if (go.sceneHandle == null || go.sceneHandle == DontDestroyOnLoadScene)
					continue;
				Object.DestroyNow(go);
			}
			DestroyQueue.pending.RemoveAll(p => !p.Key);
			if (old != null)
			{
				old.isLoaded = false;
				UnityEngine.SceneManagement.SceneManager.RaiseSceneUnloaded(old);
			}
			active = new SceneData { name = name, loadTime = Time.timeValue };
			// objects made while the old scene was torn down (e.g. by OnDestroy) land in the new one
			if (old != null)
				foreach (Object o in Object.Snapshot())
				{
					GameObject go = o as GameObject;
					if (go != null && !go.destroyed && go.sceneHandle == old)
						go.sceneHandle = active;
				}
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Reset()
		{
			builders.Clear();
			active = null;
			pending.Clear();
			UnityEngine.SceneManagement.SceneManager.ResetEvents();
		}
	}
}
