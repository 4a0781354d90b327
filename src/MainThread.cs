using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands callbacks from worker threads back to the frame loop. WebRequestPost answers arrive on
/// HttpWebRequest threads, where the game's objects must not be touched, so Call only queues the
/// callback and Update runs everything queued, in arrival order, on the main thread.
/// WebRequestPost's static constructor creates the one "MainThread" object and calls Init.
/// </summary>
public class MainThread : MonoBehaviour
{
	public delegate void Function(object sender);

	private struct QueuedCall
	{
		public Function Callback;
		public object Parameter;
	}

	/// <summary>
	/// Shared by all threads, so every access takes the lock.
	/// </summary>
	private static readonly Queue<QueuedCall> _calls = new Queue<QueuedCall>();

	private static MainThread _instance;

	public void Init()
	{
		_instance = this;
		// Created once for the whole run by a static constructor, so it must outlive scene loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Safe from any thread: the callback runs with the parameter during a later frame.
	/// </summary>
	public static void Call(Function callback, object parameter)
	{
		if (callback == null)
		{
			return;
		}

		lock (_calls)
		{
			_calls.Enqueue(new QueuedCall { Callback = callback, Parameter = parameter });
		}
	}

	private void Update()
	{
		if (_instance != this)
		{
			return;
		}

		// Taken out under the lock and run outside it, so a callback may queue further calls.
		QueuedCall[] pending;
		lock (_calls)
		{
			if (_calls.Count == 0)
			{
				return;
			}
			pending = _calls.ToArray();
			_calls.Clear();
		}

		foreach (QueuedCall call in pending)
		{
			// One failing callback is logged and does not hold back the ones after it.
			try
			{
				call.Callback(call.Parameter);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
