// Stands in for NGUI's NGUITools (global namespace): helpers that create, find, activate and destroy
// interface objects on the engine stand-in's GameObjects and Transforms.
using UnityEngine;

public static class NGUITools
{
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// A copy of prefab (or a new empty object when prefab is null) placed under parent at its origin with
	/// unit scale, on the parent's layer and named like the prefab.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go;
		if (prefab != null)
		{
			go = parent != null ? Object.Instantiate(prefab, parent.transform, false) : Object.Instantiate(prefab);
			go.name = prefab.name;
		}
		else
		{
			go = new GameObject();
			if (parent != null) go.transform.SetParent(parent.transform, false);
		}
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		if (parent != null) go.layer = parent.layer;
		return go;
	}

	/// <summary>One more than the highest widget depth under go (itself included), or 0 when it has none.</summary>
	public static int CalculateNextDepth(GameObject go)
	{
		if (go == null) return 0;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		if (widgets.Length == 0) return 0;
		int depth = int.MinValue;
		foreach (UIWidget w in widgets)
			if (w.depth > depth) depth = w.depth;
		return depth + 1;
	}

	/// <summary>The first T on trans or one of its ancestors.</summary>
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Destroys obj; a GameObject is first taken out of its parent so the parent's children update at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.SetParent(null);
		Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t)
	{
		if (t == null) return;
		for (int i = t.childCount - 1; i >= 0; i--)
			Destroy(t.GetChild(i).gameObject);
	}

	public static void SetActive(GameObject go, bool state)
	{
		SetActive(go, state, true);
	}

	/// <summary>Activates or deactivates go. Compatibility mode (older NGUI's per-child walk) changes nothing here.</summary>
	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null) return;
		go.SetActive(state);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActive(state);
	}

	/// <summary>Fits go's box collider to its widget's rectangle.</summary>
	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null) return;
		UIWidget w = go.GetComponent<UIWidget>();
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (w == null || box == null) return;
		Bounds b = w.CalculateBounds();
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, box.size.z);
	}
}
