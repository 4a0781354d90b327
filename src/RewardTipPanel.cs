/*
 * Shows a floating panel of up to three rewards beside a screen position, fades it in, and closes
 * it after a countdown. A single static instance set in Awake serves the static ShowRewards and
 * Close calls. Item views are pooled in a list and reused, and extra ones are instantiated from
 * the prefab under the grid. Both the fade and the countdown coroutines are started and stopped by
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardTipPanel : MonoBehaviour
{
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private GameObject rewardTipItemPrefab;

	[SerializeField]
	private List<RewardTipItem> items = new List<RewardTipItem>();

	[SerializeField]
	private GameObject panelGO;

	[SerializeField]
	private UIPanel uiPanel;
	[SerializeField]
	private UISprite backGround;

	[SerializeField]
	private float speed = 1.2f;

	/// <summary>
	/// Found once in Awake; while it is null, ShowRewards does nothing.
	/// </summary>
	private GameObject uiRootRect;

	[SerializeField]
	private GameObject leftArrow;
	[SerializeField]
	private GameObject rightArrow;

	/// <summary>
	/// The last panel to wake wins, and ShowRewards and Close act only on it.
	/// </summary>
	private static RewardTipPanel instance;

	public const float timeToClose = 10;
	private const string rewardIconName = "UnknownRewardIco";
	public const int MaxItemsCount = 3;

	public int ShowTime { get; set; }

	void Awake()
	{
		NGUITools.SetActive(panelGO, false);
		if(uiRootRect == null && FindObjectOfType<UIRoot> ()!= null)
		{
			uiRootRect = FindObjectOfType<UIRoot> ().gameObject;
		}
		instance = this;
	}

	public static void ShowRewards(Dictionary<int,int> sidAndCount, Vector2 Pos = new Vector2(), float xOffset = 0, float yOffset = 0)
	{
		if(instance == null || sidAndCount == null || sidAndCount.Count == 0 || instance.uiRootRect == null)
		{
			return;
		}
		// side is -1 when Pos lies right of the UI root's position and 1 otherwise. It picks the
		// arrow shown and the direction of the offset below.
		int side = (Pos.x - instance.uiRootRect.transform.position.x > 0) ? -1 : 1;

		NGUITools.SetActive(instance.leftArrow, side == 1);
		NGUITools.SetActive(instance.rightArrow, side == -1);

		// Example: background width 300, root scale 0.0025, side -1 and xOffset 0 put the panel
		// 300 / 1.5 * 0.0025 = 0.5 world units left of Pos.x.
		instance.panelGO.transform.position = new Vector2(Pos.x + instance.backGround.width / 1.5f * instance.uiRootRect.transform.localScale.x * side + xOffset * side,Pos.y + yOffset); 
		NGUITools.SetActive(instance.panelGO, true);
		// Hiding every pooled item first keeps slots from a larger earlier reward set from
		// showing.
		foreach (RewardTipItem item in instance.items)
		{
			NGUITools.SetActive(item.gameObject,false);
		}
		int index = 0;
		foreach( KeyValuePair<int,int> itemAndCount in sidAndCount)
		{
			// Entries past MaxItemsCount are dropped, and the dictionary's enumeration order
			// decides which ones show.
			if(index >= MaxItemsCount)
			{
				break;
			}
			instance.CreateOrFillItem(index, itemAndCount.Key, itemAndCount.Value);
			index ++;
		}
		instance.ShowWithAlpha();
		// Stopping before starting restarts the ten-second countdown on every show.
		instance.StopCheck();
		instance.StartCheck();
		instance.grid.Reposition();
	}

	void ShowWithAlpha()
	{
		uiPanel.alpha = 0;
		// Stopping by name works only because the coroutine is started with the string overload.
		StopCoroutine("SmoothAlpha");
		StartCoroutine("SmoothAlpha", false);
	}
	
	void HideWithAlpha()
	{
		StopCoroutine("SmoothAlpha");
		StartCoroutine("SmoothAlpha",true);
	}

	IEnumerator SmoothAlpha(bool needDecrease)
	{
		int side = needDecrease ? -1 : 1;
		bool complete = false;
		while(!complete)
		{
			// Example: speed 1.2 at 60 frames per second adds 0.02 per frame, so a full fade takes
			// about 0.83 seconds.
			uiPanel.alpha += speed * side * Time.deltaTime;
			if(needDecrease)
				complete = uiPanel.alpha <= 0;
			else
				complete = uiPanel.alpha >= 1;
			yield return null;
		}
		// After a fade out the panel is deactivated; after a fade in it stays active.
		NGUITools.SetActive(instance.panelGO, !needDecrease);
	}

	void StartCheck()
	{
		StartCoroutine("CheckIfNeedClose");
	}

	void StopCheck()
	{
		StopCoroutine("CheckIfNeedClose");
	}

	void CreateOrFillItem(int index, int sid, int count)
	{
		// The pool grows on demand. index never exceeds items.Count, because ShowRewards fills
		// slots in order from 0.
		if(index > items.Count - 1)
		{
			GameObject tr = NGUITools.AddChild(grid.gameObject, rewardTipItemPrefab);
			items.Add(tr.gameObject.GetComponent<RewardTipItem>());
		}
		RewardTipItem item = items[index];
		NGUITools.SetActive(item.gameObject,true);
		// The last slot shows a fixed icon and has sid forced to 0, which hides its count. So with
		// three or more rewards, the third slot shows that icon instead of its own sprite.
		Sprite sprite = (index == MaxItemsCount - 1) ? GetSprite(rewardIconName) : GetSprite(sid);
		if(index == MaxItemsCount - 1)
		{
			sid = 0;
		}
		item.SetParametres(sprite, sid, count);
	}

	IEnumerator CheckIfNeedClose()
	{
		// Counts whole seconds with WaitForSeconds, so timeToClose 10 closes after about ten
		// seconds of scaled time.
		float currentTimeToClose = timeToClose;
		while(currentTimeToClose > 0)
		{
			currentTimeToClose-- ;
			yield return new WaitForSeconds(1);
		}
		Close();
	}

	Sprite GetSprite(int sid)
	{
		return SpriteManager.instance.GetSprite (sid);
	}

	Sprite GetSprite(string spriteName)
	{
		Sprite sp = null;
		// Tries shop sprites, then material sprites, then other previews, and returns the first
		// found or null.
		sp = SpriteManager.instance.GetShopSpriteByName (spriteName);

		if (sp == null)
		{
			sp = SpriteManager.instance.GetMaterialSpriteByName(spriteName);
		}
		if (sp == null)
		{
			sp = SpriteManager.instance.GetOtherPreviewSpriteByName(spriteName);
		}
		
		return sp;
	}

	public static void Close()
	{
		if(instance == null)
			return;
		instance.StopCheck();
		instance.HideWithAlpha();
	}
}
