/*
 * Shows a short effect of spent products above a parent object. For each sid in the dictionary, a
 * scaled icon with a "-count" text appears, moves and fades, with a new one every 0.7 s. Three
 * entry methods position the effect and start the matching coroutine: as a child above the sprite
 * top, at a world offset without parenting, or beside the top-right corner on a diagonal path.
 * While the effect runs, the parent's Cloud child is hidden and blocked. Afterwards it is
 * unblocked and shown again, and this object is destroyed 0.5 s later; disabling it destroys it at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallingProduct : MonoBehaviour
{
	Dictionary<int,int> prodData;
	string sortingLayerName;
	int sortingOrder;
	GameObject parent;
	Vector3[] askancePath;

	void OnDisable()
	{
		StopCoroutine("EffectFallAskance");
		StopCoroutine("EffectFall");
		Destroy(gameObject);
	}

	/// <summary>
	/// Places the effect as a child near the top of the parent's sprite, converting pixels at 0.01
	/// per unit. A 200 px tall sprite gives 200 × 0.85 × 0.01 = 1.7, and subtracting the -1 offset
	/// raises it to 2.7.
	/// </summary>
	public void InitializationFalling(Dictionary<int, int> data, GameObject parent)
	{
		float visualOffset = -1f;
		this.parent = parent;
		this.transform.parent = parent.transform;
		this.transform.localRotation = Quaternion.Euler(Vector3.zero);
		float height = parent.GetComponent<SpriteRenderer> ().sprite.rect.height * 0.85f * 0.01f;
		height -= visualOffset;
		transform.localPosition = new Vector3 (0f, height, 0f);
		// A negative parent x scale is cancelled by a -1 local x scale, so icons and text are not
		// mirrored.
		float adapter = transform.parent.localScale.x < 0 ? -1 : 1;
		transform.localScale = new Vector3 (adapter, 1f, 1f);
		transform.name = "FallingProd";

		prodData = data;
		sortingLayerName = parent.GetComponent<Replace>().oldSortingLayerName;
		sortingOrder = parent.GetComponent<SpriteRenderer>().sortingOrder;
		if (parent.GetComponentInChildren<Cloud>())
		{
			parent.GetComponentInChildren<Cloud>().SetVisible(false);
			parent.GetComponentInChildren<Cloud>().BlockCloud(true);
		}
		StartCoroutine("EffectFall");
	}

	/// <summary>
	/// Unlike InitializationFalling, this does not parent the effect: it copies the parent's world
	/// position shifted one unit right and up, and reads components from the parent's children.
	/// </summary>
	public void WriteSoloMessage(Dictionary<int, int> data, GameObject parent)
	{
		float visualOffset = 1f;
		this.parent = parent;
		this.transform.position = parent.transform.position;
		this.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this.transform.position = new Vector3(this.transform.position.x + visualOffset, this.transform.position.y + visualOffset, this.transform.position.z);
		transform.name = "FallingProd";

		prodData = data;
		sortingLayerName = parent.GetComponentInChildren<Replace>().oldSortingLayerName;
		sortingOrder = parent.GetComponentInChildren<SpriteRenderer>().sortingOrder;
		if (parent.GetComponentInChildren<Cloud>())
		{
			parent.GetComponentInChildren<Cloud>().SetVisible(false);
			parent.GetComponentInChildren<Cloud>().BlockCloud(true);
		}
		StartCoroutine("EffectFall");
	}

	/// <summary>
	/// Each icon sits in a holder scaled to 0.55, with a child one unit to the left carrying the
	/// text. It moves one unit down over 1.2 s, fades over 1.5 s and is destroyed at 1.5 s, while
	/// the next starts 0.7 s later, so icons overlap. An empty dictionary skips straight to
	/// restoring the Cloud after 0.2 s.
	/// </summary>
	IEnumerator EffectFall()
	{
		yield return new WaitForSeconds(0.2f);
		foreach (int sid in prodData.Keys)
		{
			GameObject go = new GameObject();
			GameObject child = new GameObject();
			go.transform.parent = transform;
			child.transform.parent = go.transform;
			go.transform.localPosition = new Vector3(0f, 0f, 0f);
			go.transform.localScale = new Vector3(0.55f, 0.55f, 1f);
			go.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			child.transform.localPosition = new Vector3(-1f, 0f, 0f);
			go.name = sid.ToString();
			go.tag = "Cloud";
			SpriteRenderer spriteRanderer = go.AddComponent<SpriteRenderer>();
			spriteRanderer.sprite = SpriteManager.instance.GetSprite(sid);
			spriteRanderer.sortingLayerName = "OverUnits";
			// Adding 3000 to the parent's sorting order in the OverUnits layer draws icons well
			// above it.
			spriteRanderer.sortingOrder = sortingOrder + 3000;
			HUDText.CreateText("-" + prodData[sid], sortingOrder, child.transform);
			iTween.MoveTo(go.gameObject, iTween.Hash("islocal", true, "y", -1f, "movetopath", true, "time", 1.2f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.ColorTo(go.gameObject, new Color32(255, 255, 255, 0), 1.5f);
			Destroy(go, 1.5f);
			yield return new WaitForSeconds(0.7f);
		}
		if (parent.GetComponentInChildren<Cloud>())
		{
			parent.GetComponentInChildren<Cloud>().BlockCloud(false);
		}
		if (parent.GetComponentInChildren<Cloud>())
		{
			parent.GetComponentInChildren<Cloud>().SetVisible(true);
		}
		StopCoroutine("EffectFall");
		Destroy(this.gameObject, 0.5f);
	}

	/// <summary>
	/// Places the effect beyond the sprite's top-right corner: a 100 × 200 px sprite gives half
	/// sizes 0.5 and 1, plus 0.85 and 0.55, so local (1.35, 1.55).
	/// </summary>
	public void InitializationAskance(Dictionary<int, int> data, GameObject parent)
	{
		Vector3 SpriteHalfSize = new Vector3((float)parent.GetComponent<SpriteRenderer>().sprite.rect.width / 2f * 0.01f,
			parent.GetComponent<SpriteRenderer>().sprite.rect.height / 2f * 0.01f, 0f);
		float visualOffsetY = -0.55f;
		float visualOffsetX = -0.85f;
		this.parent = parent;
		this.transform.parent = parent.transform;
		float height = parent.GetComponent<SpriteRenderer> ().sprite.rect.height / 2f * 0.01f;
		float width = parent.GetComponent<SpriteRenderer> ().sprite.rect.width / 2f * 0.01f;
		height -= visualOffsetY;
		width -= visualOffsetX;
		this.transform.localPosition = new Vector3 (width, height,0f);
		this.transform.localScale = new Vector3 (1f, 1f, 1f);
		this.transform.name = "FallingProdAskance";

		// Local waypoints curving left and down, ending 2.5 units left and 1.1 units below the
		// start.
		askancePath = new Vector3[6];
		askancePath[0] = new Vector3(-0, -0f, 0f);
		askancePath[1] = new Vector3(-1f, -0.17f, 0f);
		askancePath[2] = new Vector3(-1.55f, -0.33f, 0f);
		askancePath[3] = new Vector3(-2f, -0.6f, 0f);
		askancePath[4] = new Vector3(-2.3f, -0.8f, 0f);
		askancePath[5] = new Vector3(-2.5f, -1.1f, 0f);
	
		prodData = data;
		sortingLayerName = parent.GetComponent<Replace>().oldSortingLayerName;
		sortingOrder = parent.GetComponent<SpriteRenderer>().sortingOrder;
		if (parent.GetComponentInChildren<Cloud>())
		{
			parent.GetComponentInChildren<Cloud>().SetVisible(false);
			parent.GetComponentInChildren<Cloud>().BlockCloud(true);
		}
		StartCoroutine("EffectAskance");
	}

	/// <summary>
	/// There is no initial wait here. Each icon, tilted -20 degrees on x, pops in from zero scale
	/// with an elastic ease over 0.4 s. It follows askancePath for 0.8 s while fading and is
	/// destroyed at 1.2 s.
	/// </summary>
	IEnumerator EffectAskance()
	{
		foreach (int sid in prodData.Keys)
		{
			GameObject go = new GameObject();
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0f, 0f, 0f);
			go.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
			go.transform.localRotation = Quaternion.Euler(new Vector3(-20f, 0f, 0f));
			go.name = sid.ToString();
			go.tag = "Cloud";
			SpriteRenderer spriteRanderer = go.AddComponent<SpriteRenderer>();
			spriteRanderer.sprite = SpriteManager.instance.GetSprite(sid);
			spriteRanderer.sortingLayerName = "OverUnits";
			spriteRanderer.sortingOrder = sortingOrder + 3000;
			HUDText.CreateTextUnparent("-" + prodData[sid], 32000, Vector3.zero, go.transform, false);
			iTween.ScaleFrom(go, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutElastic, "time", 0.4f));
			iTween.MoveTo(go, iTween.Hash("islocal", true,"path", askancePath, "easetype", iTween.EaseType.easeInOutSine, "movetopath", false, "time", 0.8)) ;
			iTween.ColorTo(go, iTween.Hash("color", new Color(1f, 1f, 1f, 0f), "time", 0.8f, "easetype", iTween.EaseType.easeInCubic));
			Destroy(go, 1.2f);
			yield return new WaitForSeconds(0.7f);
		}
		if (parent.GetComponentInChildren<Cloud>())
		{
			parent.GetComponentInChildren<Cloud>().BlockCloud(false);
		}
		if (parent.GetComponentInChildren<Cloud>())
		{
			parent.GetComponentInChildren<Cloud>().SetVisible(true);
		}
		StopCoroutine("EffectAskance");
		Destroy(this.gameObject, 0.5f);
	}

}
