/// <summary>
/// Panel commands that open windows, with explicit codes starting at 1; codes 5 and 14 are
/// unassigned.
/// </summary>
public enum OpenWindowFromPanel
{
	OpenShop = 1,
	OpenCloseSettingsWindow = 2,
	OpenStock = 3,
	OpenMap = 4,
	OpenCollectionWindow = 6,
	OpenBankCoins = 7,
	OpenBankGems = 8,
	OpenWorkerPurchase = 9,
	OpenJamPurchase = 10,
	OpenEnergyPurchase = 11,
	SwitchFriendPanel = 12,
    OpenQuest = 13,
    OpenPinataWindow = 15,
    OpenRetentionWindow = 16
}
