// Stands in for NGUI's NGUIMath and NGUIText (global namespace): the spring step used by scroll panels,
// and the text alignment enum labels use.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// One step of a critically damped approach from "from" to "to": the remaining distance shrinks by
	/// e^(-strength * deltaTime), so a very large strength arrives in one step.
	/// </summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime <= 0f) return from;
		float keep = (float)System.Math.Exp(-strength * deltaTime);
		return to + (from - to) * keep;
	}

	/// <summary>The smallest box holding every point (stand-in helper for widget and scroll bounds).</summary>
	internal static Bounds BoundsOf(Vector3[] points)
	{
		Bounds b = new Bounds();
		if (points == null || points.Length == 0) return b;
		Vector3 min = points[0];
		Vector3 max = points[0];
		for (int i = 1; i < points.Length; i++)
		{
			Vector3 p = points[i];
			min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
			max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
		}
		return FromMinMax(min, max);
	}

	internal static Bounds FromMinMax(Vector3 min, Vector3 max)
	{
		Bounds b = new Bounds();
		b.center = (min + max) * 0.5f;
		b.extents = (max - min) * 0.5f;
		return b;
	}
}

public static class NGUIText
{
	public enum Alignment
	{
		Left,
		Center,
		Right,
	}
}
