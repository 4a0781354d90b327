/// <summary>
/// The bank offer prompt of NotificationManager.
/// </summary>
public partial class NotificationManager
{
	/// <summary>
	/// The prompt appears once per run, not on every island load.
	/// </summary>
	private static bool _bankSaleShown;

	/// <summary>
	/// While a bank sale on gems runs, the gems bank opens once the interface is ready.
	/// </summary>
	private void CheckToOpenBankWindow()
	{
		if (_bankSaleShown || WorldManager.instance.IsFriendWorld || !BankManager.instance.ContainsSale("Reals"))
		{
			return;
		}

		_bankSaleShown = true;
		if (InterfaceManager.instance.isInitialized)
		{
			OpenGemsPurchaseWindow();
		}
		else
		{
			InterfaceManager.instance.OnInterfaceInit += OpenGemsPurchaseWindow;
		}
	}
}
