// Stands in for UnityEngine.AnimationCurve and UnityEngine.Keyframe: a curve keeps its keys sorted by time.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		internal float time;
		internal float value;
		internal float inTangent;
		internal float outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		private readonly List<Keyframe> keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		// Returns the index of the added key, or -1 when a key already sits at that time (as Unity does).
		public int AddKey(Keyframe key)
		{
			int index = 0;
			while (index < keys.Count && keys[index].time < key.time)
				index++;
			if (index < keys.Count && keys[index].time == key.time)
				return -1;
			keys.Insert(index, key);
			return index;
		}
	}
}
