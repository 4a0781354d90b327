// Stand-in for iTweenPath (the path component of the iTween Visual Path Editor, global class):
// each enabled iTweenPath in the scene makes its nodes known under its pathName, and the static
// GetPath/GetPathReversed hand out a copy of them by that name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	private static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>(StringComparer.OrdinalIgnoreCase);

	[SerializeField] private string pathName = "";
	[SerializeField] private List<Vector3> nodes = new List<Vector3>();

	private void OnEnable()
	{
		if (!string.IsNullOrEmpty(pathName))
			paths[pathName] = this;
	}

	private void OnDisable()
	{
		iTweenPath registered;
		if (!string.IsNullOrEmpty(pathName) && paths.TryGetValue(pathName, out registered) && registered == this)
			paths.Remove(pathName);
	}

	/// <summary>
	/// The nodes of the path of that name, or null (with an error logged) when no such path is in the scene.
	/// </summary>
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path;
		if (requestedName == null || !paths.TryGetValue(requestedName, out path))
		{
			Debug.LogError("No path with the name \"" + requestedName + "\" exists");
			return null;
		}
		return path.nodes.ToArray();
	}

	public static Vector3[] GetPathReversed(string requestedName)
	{
		Vector3[] nodes = GetPath(requestedName);
		if (nodes != null)
			Array.Reverse(nodes);
		return nodes;
	}
}
