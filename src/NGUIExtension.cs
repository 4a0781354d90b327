/*
 * Instantiates a component prefab as a child of parent, reset to the parent's local origin with
 * identity rotation, unit scale and the parent's layer. With a null parent, the copy is returned
 * unparented and unchanged.
 */
using UnityEngine;

public static class NGUIExtension
{
    public static T AddChild<T>(this GameObject parent, T prefab) where T : MonoBehaviour
	{
		T go = Object.Instantiate( prefab ) as T;

		if ( go != null && parent != null )
		{
			var tt = go.transform;
			tt.parent = parent.transform;
			tt.localPosition = Vector3.zero;
			tt.localRotation = Quaternion.identity;
			tt.localScale = Vector3.one;

			go.gameObject.layer = parent.layer;
		}
		return go;
	}

}
