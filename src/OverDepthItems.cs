/*
 * A holder whose child objects are shown above other content; it hides itself once it is empty.
 * Awake registers the singleton and deactivates the object. LastObjectSpawned tracks the newest
 * spawned child and starts one polling coroutine. That coroutine waits until the tracked object is
 * destroyed, then hides the holder if no children remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OverDepthItems : MonoBehaviour {

	private static OverDepthItems _instance;

	private OverDepthItems() { }

	public static OverDepthItems instance {
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<OverDepthItems>();
			}
			return _instance;
		}
	}

	private GameObject existingItem;

	public void SetActive(bool state)
	{
		gameObject.SetActive(state);
	}

	void Awake()
	{
		_instance = this;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the first call starts the coroutine. Later calls just replace the tracked object, so
	/// the wait ends when the newest object is gone.
	/// </summary>
	public void LastObjectSpawned(GameObject go)
	{
		if(existingItem == null)
		{
			existingItem = go;
			StartCoroutine(CheckIfObjectPresentInHierarchy(go));
		}
		else
		{
			existingItem = go;
		}
	}

	public IEnumerator CheckIfObjectPresentInHierarchy(GameObject go)
	{
		// Unity's null check is also true for destroyed objects. The loop therefore polls every
		// half second until the tracked object has been destroyed.
		while(existingItem != null)
		{
			yield return new WaitForSeconds(0.5f);
		}

		CheckIfSomethingExistsInObject();
		
	}

	private void CheckIfSomethingExistsInObject()
	{
		List<GameObject> children = new List<GameObject>();
		foreach(Transform trans in transform)
		{
			children.Add(trans.gameObject);
		}

		if(children.Count == 0)
		{
			gameObject.SetActive(false);
		}
	}

	public bool CheckIfOverdepthContaints()
	{
		if(transform.childCount > 0)
			return true;
		else
			return false;
	}
}
