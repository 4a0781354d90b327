// Stands in for UnityEngine.Input, Touch and KeyCode. There is no input device here: keys are held only while the
// start (or a test) presses them (PressKey/ReleaseKey), and GetKeyDown/GetKeyUp answer true in the one frame after
// the change, as on a device. Nothing presses anything on its own; no touches, the mouse at the origin, axes at rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Space = 32,
		A = 97,
		B = 98,
		E = 101,
		F = 102,
		Q = 113,
		S = 115,
		W = 119,
		UpArrow = 273,
		LeftShift = 304
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> keyDownFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> keyUpFrame = new Dictionary<KeyCode, int>();

		/// <summary>The frame a press or release made now is seen in: this one inside a frame, else the next.</summary>
		static int SeenFrame
		{
			get { return EngineLoop.inFrame ? Time.frameCount : Time.frameCount + 1; }
		}

		/// <summary>Presses a key (stand-in only: the start or a test does this).</summary>
		public static void PressKey(KeyCode key)
		{
			if (heldKeys.Add(key))
				keyDownFrame[key] = SeenFrame;
		}

		/// <summary>Releases a key (stand-in only: the start or a test does this).</summary>
		public static void ReleaseKey(KeyCode key)
		{
			if (heldKeys.Remove(key))
				keyUpFrame[key] = SeenFrame;
		}

		public static bool GetKey(KeyCode key)
		{
			return heldKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			return keyDownFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			int frame;
			return keyUpFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		/// <summary>A key by Unity's name for it: a letter, a digit or "space".</summary>
		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyByName(name));
		}

		static KeyCode KeyByName(string name)
		{
			if (name == "space")
				return KeyCode.Space;
			if (name.Length == 1)
				return (KeyCode)char.ToLowerInvariant(name[0]);
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		/// <summary>For tests: nothing held (EngineLoop.Reset).</summary>
		internal static void Reset()
		{
			heldKeys.Clear();
			keyDownFrame.Clear();
			keyUpFrame.Clear();
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}
	}
}
