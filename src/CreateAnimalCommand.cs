using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Creates the chosen animal of the create-animal window: the friends whose energy was used start
/// their one-day cooldown, the window closes and the animal is put on the map to be placed, like a
/// shop purchase. The player's own energy (phantasy) is taken from the stock when the animal is
/// placed, so a cancelled placement costs nothing.
/// </summary>
public class CreateAnimalCommand
{
	private static CreateAnimalCommand _instance;

	public static CreateAnimalCommand Instance
	{
		get { return _instance ?? (_instance = new CreateAnimalCommand()); }
	}

	/// <param name="energyFromStock">Phantasy the player puts in from the stock.</param>
	/// <param name="friendsEnergy">Energy given by each friend, by Facebook id.</param>
	/// <param name="animalSid">The animal to create.</param>
	public void Execute(int energyFromStock, Dictionary<string, int> friendsEnergy, int animalSid)
	{
		if (friendsEnergy != null && friendsEnergy.Count > 0)
		{
			CreateAnimalWindowFriendsSaveService.Instance.AddFriends(friendsEnergy.Keys.ToList());
		}

		int phantasy = (int)SocialMaterials.Phantasy;
		PrefabsManager.instance.TryLoadUnit(animalSid, () =>
		{
			WindowManager.instance.GetWindow(WindowUtility.createAnimalWindow).CloseWindow(false);
			GameObject animal = DuplicateManager.instance.DuplicateUnit(RaycastSingle.GetPositionInGrid(true), true,
				animalSid, phantasy, energyFromStock);
			if (animal == null)
			{
				return;
			}
			Replace replace = animal.GetComponentInChildren<Replace>();
			replace.fromShopOrStock = true;
			replace.isStart = true;
			CameraScale.Instance.cameraControl.CenterToGameObject(animal, false);
			RaycastThrow.Instance.activeUnitForReplace = replace.gameObject;
		});
	}
}
