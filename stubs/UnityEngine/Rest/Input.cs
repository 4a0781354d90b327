// Stands in for UnityEngine.Input, Touch and KeyCode. There is no input device here: keys are held only while the
// start (or a test) presses them (PressKey/ReleaseKey), and GetKeyDown/GetKeyUp answer true in the one frame after
// the change, as on a device. One pointer likewise (PressPointer/MovePointer/ReleasePointer): while pressed it is
// one touch (finger 0) and mouse button 0, and the mouse stays where it was last; GetMouseButtonDown/Up answer true
// in the one frame after the change. Nothing presses anything on its own; axes at rest.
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
		static bool pointerHeld;
		static Vector3 pointerPosition;
		static int pointerDownFrame = -1;
		static int pointerUpFrame = -1;

		public static int touchCount { get { return pointerHeld ? 1 : 0; } }
		public static Touch[] touches { get { return pointerHeld ? new[] { GetTouch(0) } : new Touch[0]; } }
		public static Vector3 mousePosition { get { return pointerPosition; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !pointerHeld)
				throw new ArgumentException("Index out of bounds.");
			return new Touch { fingerId = 0, position = pointerPosition };
		}

		/// <summary>Puts a finger (the mouse's button 0) down at a screen point (stand-in only: the start or a test does this).</summary>
		public static void PressPointer(Vector3 screenPosition)
		{
			pointerPosition = screenPosition;
			if (!pointerHeld)
				pointerDownFrame = SeenFrame;
			pointerHeld = true;
		}

		/// <summary>Moves the pointer, held or not (stand-in only).</summary>
		public static void MovePointer(Vector3 screenPosition)
		{
			pointerPosition = screenPosition;
		}

		/// <summary>Lifts the finger where it is (stand-in only).</summary>
		public static void ReleasePointer()
		{
			if (pointerHeld)
				pointerUpFrame = SeenFrame;
			pointerHeld = false;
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
			pointerHeld = false;
			pointerPosition = Vector3.zero;
			pointerDownFrame = pointerUpFrame = -1;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && pointerHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && pointerDownFrame == Time.frameCount;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && pointerUpFrame == Time.frameCount;
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}
	}
}
