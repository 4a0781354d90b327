/*
 * Removes itself after two seconds; until then, a left click outside the teach phase destroys the
 * object's iTween component.
 */
using System;
using UnityEngine;

public class RejectTween : MonoBehaviour
{
	private void Start()
	{
		UnityEngine.Object.Destroy(base.GetComponent<RejectTween>(), 2f);
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0) && !WorldManager.instance.IsTeachPhase)
		{
			UnityEngine.Object.Destroy(base.GetComponent<iTween>());
		}
	}
}
