// Stand-in for UnityEngine.ScriptableObject and UnityEngine.TextAsset (Unity engine core): data assets.
using System;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateUninitialized(type);
			if (so != null)
				so.SendLoadMessages();
			return so;
		}

		/// <summary>Constructs without Awake/OnEnable, for the asset loader to fill fields first.</summary>
		internal static ScriptableObject CreateUninitialized(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
				return null;
			}
			try
			{
				ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
				so.objectName = "";
				return so;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>Awake and OnEnable, as Unity sends them to a created or loaded ScriptableObject.</summary>
		internal void SendLoadMessages()
		{
			Call("Awake");
			Call("OnEnable");
		}

		void Call(string message)
		{
			for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null)
					continue;
				try
				{
					m.Invoke(this, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
				}
				return;
			}
		}
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		internal TextAsset(byte[] data)
		{
			this.data = data ?? new byte[0];
		}

		public string text
		{
			get
			{
				// Like Unity, a UTF-8 byte order mark is not part of the text.
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
