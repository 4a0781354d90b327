using CustomLogger;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Find command; at present it only logs the requested sid.
/// </summary>
public class FindShopItemCommand: MonoBehaviour
{
    /// <summary>
    /// Constructor
    /// </summary>
    public FindShopItemCommand()
    {
    }

    /// <summary>
    /// Find item and highlight it
    /// </summary>
    public void Execute(int sid)
	{
        DebugLogger.Log(null, "Find from shop. Item sid is " + sid, LogColor.Orange, LogPriority.Low);
    }
}
