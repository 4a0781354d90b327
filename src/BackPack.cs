/*
 * Raises or reapplies the backpack level, recomputes the stock's backpack limit from it, and
 * copies the result to the ship window label and the user controller.
 */
using LitJson;

public static class BackPack
{
	public static int packLevel = 0;
	
	public static void UpgradeBackPack()
	{
		++packLevel;

        RefreshCapacity();

	} 
	
	public static void RefreshCapacity()
	{
		Stock.instance.backPackLimit = 25;

		JsonData backPackLevels = GameData.instance.jsonData["storage"]["765"]["devel"]["req"];
		
		// Each level adds its entry's "c" value to the base 25; e.g. level 2 with values 5 and 10
		// gives 40.
		for (int i = 0; i < packLevel; i++)
		{
			Stock.instance.backPackLimit += int.Parse(backPackLevels[i]["c"].ToString());
		}
		
		ShipWindow shipWindow = WindowManager.instance.GetWindow(WindowUtility.shipWindow) as ShipWindow;
		shipWindow.shipCapacityLabel.text = Stock.instance.backPackValue + "/" + Stock.instance.backPackLimit;
		
		UserControllerManager.instance.backPackLevel = packLevel;
	}
}
