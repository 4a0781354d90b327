/*
 * When a replacement is confirmed with the left Shift key held, it spawns, 0.1 s later, a fresh
 * copy of the replaced unit's sid under the same parent. The copy is prepared for construction
 * with zero price count and set as the camera's clicked object.
 */
using UnityEngine;
using System.Collections;

public class DublicateObj : MonoBehaviour
{
	public ConfirmReplacePanel confirmRepBar;
	public ConfirmReplace confirmButton;
	// Use this for initialization
	void Start ()
	{

	}


	void confirmHandle()
	{
		// Cleared before the Shift check, so it applies on every confirm.
		ConfirmReplace.replace.isStatic = false;
		if (Input.GetKey(KeyCode.LeftShift))
		{
			GameObject go = ConfirmReplace.replace.transform.parent.gameObject;
			StartCoroutine(confirm(go));
		}	
	}

	IEnumerator confirm(GameObject tar)
	{
		yield return new WaitForSeconds(0.1f);
		GameObject go = instant(tar.GetComponentInChildren<Unit>().sid);
		go.transform.parent = tar.transform.parent;


	}

	GameObject instant(int unitSid)
	{
		GameObject instance = Instantiate(PrefabsManager.instance.GetUnit(unitSid), Vector2.zero, Quaternion.identity) as GameObject;
		instance.GetComponentInChildren<Replace>().PrepareForConstruction(true);
		instance.GetComponentInChildren<Replace>().priceWhat = 1;
		instance.GetComponentInChildren<Replace>().priceCount = 0;
		//go - кирпич мы его тоже не хотим пользовать, мы хотим просто rePpase
		instance.GetComponentInChildren<Replace>().isStatic = false;
		UnityEngine.Camera.main.GetComponent<RaycastThrow>().clickObject = instance.GetComponentInChildren<Unit>().gameObject;
		return instance;
	}
}
