/*
 * Window for a friends list in which the invite action only plays the "Click" sound and the other
 * handlers do nothing.
 */
using UnityEngine;

public class FriendWindow : Window
{
	public GameObject friendItemPrefab;
	public UILabel titleLabel;
	public UILabel buttonInviteLabel;

	protected override void Initialization()
	{
	}

	public void InviteFriend()
	{
		SoundManager.Instance.PlaySingle("Click");
	}

	public void FirdFriend()
	{
	}

	public void ClearInputField()
	{
	}
}
