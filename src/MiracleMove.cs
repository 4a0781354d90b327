using System.Collections;
using UnityEngine;

/// <summary>
/// A flying piece (food thrown to a bear): StartMove sends it along a curve through the points of
/// path, in world space, and it is destroyed on arrival.
/// </summary>
public class MiracleMove : MonoBehaviour
{
	public Vector3[] path;

	[SerializeField]
	private float _time = 0.5f;

	public void StartMove()
	{
		if (path == null || path.Length == 0)
		{
			Destroy(gameObject);
			return;
		}
		StartCoroutine(Move());
	}

	private IEnumerator Move()
	{
		float elapsed = 0f;
		while (elapsed < _time)
		{
			transform.position = PointOnCurve(elapsed / _time);
			yield return null;
			elapsed += Time.deltaTime;
		}
		transform.position = path[path.Length - 1];
		Destroy(gameObject);
	}

	/// <summary>
	/// Bezier curve with the path points as control points: it starts at the first, ends at the
	/// last and bends towards the ones between.
	/// </summary>
	private Vector3 PointOnCurve(float t)
	{
		Vector3[] points = (Vector3[])path.Clone();
		for (int count = points.Length - 1; count > 0; count--)
		{
			for (int i = 0; i < count; i++)
			{
				points[i] = Vector3.Lerp(points[i], points[i + 1], t);
			}
		}
		return points[0];
	}
}
