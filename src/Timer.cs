global using Timer = WorldTimeModel.Timer;

using System;
using UnityEngine;

namespace WorldTimeModel
{
	/// <summary>
	/// The game's one-second clock. It sits next to UnixTime (UnixTime.instance adds it), so it lives
	/// as long as that object, and raises OnTick once for every second of game time. Countdowns,
	/// production timers and the local server clock all subscribe here. The global alias above makes
	/// the same class reachable as plain Timer.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public delegate void timerDelegate();

		public static event timerDelegate OnTick;

		private const float TickInterval = 1f;

		/// <summary>
		/// Game time gathered since the last tick.
		/// </summary>
		private float _elapsed;

		/// <summary>
		/// Compares the handler with every delegate already on OnTick, so a caller can avoid adding
		/// the same method on the same target twice.
		/// </summary>
		public static bool IsEventHandlerRegistered(timerDelegate searchDel)
		{
			if (OnTick == null || searchDel == null)
			{
				return false;
			}

			foreach (Delegate handler in OnTick.GetInvocationList())
			{
				if (handler.Equals(searchDel))
				{
					return true;
				}
			}

			return false;
		}

		private void Update()
		{
			_elapsed += Time.deltaTime;
			// A long frame gives one tick for each whole second it covered, so the countdowns do not
			// fall behind the clock.
			while (_elapsed >= TickInterval)
			{
				_elapsed -= TickInterval;
				timerDelegate handler = OnTick;
				if (handler != null)
				{
					handler();
				}
			}
		}
	}
}
