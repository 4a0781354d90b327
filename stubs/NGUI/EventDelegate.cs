// Stands in for NGUI's EventDelegate (global namespace): a callback kept in a list (UIButton.onClick,
// UITweener.onFinished), either a C# delegate or a target behaviour plus the name of a method and the parameters it is
// called with (each read from a property of an object, as the inspector sets them).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>An argument of the method: the named property of an object, read at each call.</summary>
	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;

		public object value
		{
			get { return obj.GetType().GetProperty(this.field).GetValue(obj, null); }
		}
	}

	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;
	[SerializeField] private Parameter[] mParameters;
	private Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public string methodName
	{
		get { return mMethodName; }
	}

	public Parameter[] parameters
	{
		get { return mParameters; }
	}

	/// <summary>Calls the delegate, or the named method on the target while the target still exists.</summary>
	private void Invoke()
	{
		if (mCallback != null)
		{
			mCallback();
			return;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		int count = mParameters != null ? mParameters.Length : 0;

		for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = System.Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
				BindingFlags.NonPublic | BindingFlags.DeclaredOnly), c => c.Name == mMethodName && c.GetParameters().Length == count);
			if (m != null)
			{
				try
				{
					m.Invoke(m.IsStatic ? null : mTarget, count == 0 ? null : System.Array.ConvertAll(mParameters, p => p.value));
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				}
				return;
			}
		}
		Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + " of " + count + " parameters");
	}

	private bool Matches(Callback callback)
	{
		return mCallback != null && mCallback.Equals(callback);
	}

	/// <summary>Calls every entry in order. Entries added or removed by a callback are seen by the loop.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null) del.Invoke();
			if (i < list.Count && list[i] == del) i++;
		}
	}

	/// <summary>Appends the callback unless the list already holds it; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Matches(callback)) return del;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Removes the first entry that calls this callback.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
