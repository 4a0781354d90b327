/*
 * Raises press and release events when input goes down or up over this object. On each such frame,
 * CastRay casts from the pointer into the Unit layer, and the event fires only if the object it
 * returns is this one.
 */
using UnityEngine;
using System;

public class FingerClickHandler : MonoBehaviour
{
	#region Delegate

	public event Action OnPressDelegate;
	public event Action OnUnpressDelegate;
	#endregion
	#region Variables
	BoxCollider _collider;
	#endregion
	#region start
	void Start()
	{
		// A BoxCollider is added only when the object has no collider, because a raycast needs a
		// collider to hit it.
		Collider col = gameObject.GetComponent<Collider>();
		
		if (col == null)
		{
			_collider = gameObject.AddComponent<BoxCollider>();
		}
	}
	#endregion

	void Update()
	{
        if (InputController.GetDown)
        {
            GameObject hitObj = CastRay();
			if (hitObj == gameObject)
			{
				if (OnPressDelegate != null)
				{
					OnPressDelegate();
				}
			}
			else
			{
				hitObj = null;
			}
		}
		if (InputController.GetUp)
		{
			GameObject hitObj = CastRay();
			if (hitObj == gameObject)
			{
				if (OnUnpressDelegate != null)
				{
					OnUnpressDelegate();
				}
			}
			else
			{
				hitObj = null;
			}
		}
	}
	// <summary>
	// CastRay
	// </summary>
	
	private GameObject CastRay()
	{
		Ray ray;
		GameObject hitObj = null;
        
		ray = Camera.main.ScreenPointToRay(InputController.InputPosition);
		// Only colliders on the Unit layer within 100 units of the camera are considered.
		RaycastHit[] hits = Physics.RaycastAll(ray, 100.0f, 1 << LayerMask.NameToLayer("Unit"));
		if (hits.Length == 0)
		{
			return null;
		}

		foreach (RaycastHit hit in hits)
		{
			if (hit.collider.tag == "MainCamera")
			{
				return null;
			}
		}
		// Any hit named Break or tagged MainCamera cancels the result; otherwise the last hit in
		// the array is returned.
		foreach (RaycastHit hit in hits)
		{
			if (hit.collider.name == "Break" || hit.collider.tag == "MainCamera")
			{
				return null;
			}
			hitObj = hit.collider.gameObject;
		}
		return hitObj;
	}

}
