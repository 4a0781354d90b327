// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine core):
// a part of a GameObject; component lookups go through its GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public Component()
		{
		}

		internal override bool IsAlive()
		{
			// Like Unity, a component made with `new` (never added to a GameObject) is not a live object.
			return !destroyed && (object)gameObjectRef != null;
		}

		internal override string GetObjectName()
		{
			return gameObjectRef != null ? gameObjectRef.name : objectName;
		}

		internal override void SetObjectName(string value)
		{
			if (gameObjectRef != null)
				gameObjectRef.name = value;
			else
				objectName = value;
		}

		public GameObject gameObject
		{
			get { return gameObjectRef; }
		}

		public Transform transform
		{
			get { return gameObjectRef != null ? gameObjectRef.transform : null; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		internal override void OnDestroyObject()
		{
			if (destroyed)
				return;
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			GameObject go = gameObjectRef;
			Lifecycle.ComponentGoingAway(this);
			if (go != null)
				go.components.Remove(this);
			MarkDestroyed();
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				Lifecycle.BehaviourEnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy; }
		}
	}
}
