// Stand-in for Unity's yield instructions (Unity engine core): YieldInstruction, Coroutine,
// WaitForSeconds (game time), WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;

		internal Coroutines.WaitKind waitKind;
		internal int resumeFrame;
		internal int resumeFixedStep;
		internal float resumeTime;
		internal object waitTarget;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame()
		{
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
		public WaitForFixedUpdate()
		{
		}
	}

	/// <summary>A yield that waits while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	/// <summary>A scene load in progress (Application.LoadLevelAsync / SceneManager).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal float progressValue;
		internal bool isDoneValue;
		internal bool allowActivation = true;

		internal AsyncOperation()
		{
		}

		public bool isDone
		{
			get { return isDoneValue; }
		}

		public float progress
		{
			get { return progressValue; }
		}

		public bool allowSceneActivation
		{
			get { return allowActivation; }
			set { allowActivation = value; }
		}
	}
}
