/*
 * Shows which friends sent resources and, if any resources are pending, lists them and hands them
 * to the player. Initialization always builds friend rows. It then asks
 * ResourcesFromFriendsManager for the resources; when there are none, the OK button, description
 * and friends title are hidden. When there are resources and the quick internet check passes, they
 * are added to Stock and confirmed with the manager. On close, the window flies the rewards,
 * destroys the rows and runs the caller's onClose callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesFromFriendsWindow : Window
{
	[SerializeField]
	private GameObject friendPrefab;

	[SerializeField]
	private GameObject resourcePrefab;

	[SerializeField]
	private UIGrid friendsGrid;

	[SerializeField]
	private UIGrid resourcesGrid;

	[SerializeField]
	private UIButton okButton;

	[SerializeField]
	private UIButton closeButton;

	[SerializeField]
	private UILabel okButtonText;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel friendsTitle;

	[SerializeField]
	private UILabel description;

	private Dictionary<int, int> resources;

	private event Action onCloseWindow;

	private void Awake()
	{
		// Both the OK and close buttons go through CloseWindow, so either one triggers the reward
		// flight and the callback.
		okButton.onClick.Add(new EventDelegate(delegate
		{
			CloseWindow();
		}));
		closeButton.onClick.Add(new EventDelegate(delegate
		{
			CloseWindow();
		}));
	}

	private void SetLocales()
	{
		// Runs after resources is fetched, because every text and the OK button depend on whether
		// it is null.
		NGUITools.SetActive(okButton.gameObject, resources != null);
		okButtonText.text = Lang.localeDictionary["flash:1404394519330"];
		title.text = ((resources != null) ? Lang.localeDictionary["flash:1530607839348"] : Lang.localeDictionary["flash:1530607696366"]);
		description.text = ((resources != null) ? Lang.localeDictionary["flash:1530607804629"] : string.Empty);
		friendsTitle.text = ((resources != null) ? Lang.localeDictionary["flash:1505209632359"] : string.Empty);
	}

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
		Initialization(contentParams);
	}

	private void Initialization(Hashtable contentParams)
	{
		CreateFriends();
		resources = ResourcesFromFriendsManager.instance.GetAllResources();
		SetLocales();
		if (resources != null)
		{
			// Without a connection the resources are still listed and flown on close, but are not
			// added to Stock or confirmed here.
			if (NetworkManager.checkInternetQuick())
			{
				Stock.instance.AddAll(resources);
				ResourcesFromFriendsManager.instance.ConfirmGetResources();
			}
			CreateResources();
			// The callback is taken from contentParams["onClose"]; with no params, or no key, a
			// null handler is added, which changes nothing.
			Action onClose = (contentParams != null) ? ((Action)contentParams["onClose"]) : null;
			onCloseWindow += onClose;
			// Grids are repositioned by name after 0.1 seconds, and only when there are resources.
			Invoke("RepositionGrid", 0.1f);
		}
	}

	private void RepositionGrid()
	{
		friendsGrid.Reposition();
		resourcesGrid.Reposition();
	}

	private void CreateFriends()
	{
		List<string> allFriends = ResourcesFromFriendsManager.instance.GetAllFriends();
		if (allFriends != null)
		{
			int index = 0;
			foreach (string item in allFriends)
			{
				ResourcesFromFriendsFriendItem component = UnityEngine.Object.Instantiate(friendPrefab, friendsGrid.transform).GetComponent<ResourcesFromFriendsFriendItem>();
				component.Initialization(item, index);
				objectsToClear.Add(component.gameObject);
				index++;
			}
		}
	}

	private void CreateResources()
	{
		if (resources != null)
		{
			foreach (KeyValuePair<int, int> resource in resources)
			{
				ResourcesFromFriendsResourceItem component = UnityEngine.Object.Instantiate(resourcePrefab, resourcesGrid.transform).GetComponent<ResourcesFromFriendsResourceItem>();
				component.Initialization(resource.Key, resource.Value);
				objectsToClear.Add(component.gameObject);
			}
		}
	}

	private void ShowReward()
	{
		if (resources != null)
		{
			// Rewards fly toward a point 2 units above the main camera, with z set to 0.
			Vector3 aimPosition = Camera.main.gameObject.transform.position + new Vector3(0f, 2f, 0f);
			aimPosition.z = 0f;
			TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(resources), aimPosition));
			// Clearing resources makes a second CloseWindow skip the flight.
			resources = null;
		}
	}

	public override void CloseWindow(bool casscade = false)
	{
		ShowReward();
		ClearObjects();
		base.CloseWindow(casscade);
		// The callback fires once and is then cleared, so a handler added on one open does not run
		// again on a later close.
		if (onCloseWindow != null)
		{
			onCloseWindow();
		}
		onCloseWindow = null;
	}
}
