using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the gift an administrator left in the player's server save (user.adminGift). The pop of the save
/// (SocialNetworkingManager.AddAdminGiftCoro) has already put the items in stock and saved the game before it
/// queues this window with them under "gift"; the window only lists them, a card per material.
/// </summary>
public class AdminGiftWindow : Window
{
	[SerializeField]
	private GameObject giftItem;

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		Initialization(contentParams["gift"] as Dictionary<int, int>);
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", .5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		if (transform.localScale.x < 1)
			transform.localScale = Vector3.one;
		ClearObjects();
	}

	private void Initialization(Dictionary<int, int> gift)
	{
		foreach (var pair in gift)
		{
			var item = NGUITools.AddChild(grid, giftItem);
			objectsToClear.Add(item);
			item.GetComponent<GuestActionRewardItem>().Initialization(pair.Key, pair.Value);
		}

		grid.GetComponent<UIGrid>().Reposition();
	}
}
