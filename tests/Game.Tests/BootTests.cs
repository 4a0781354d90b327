using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start boots through the loader scene into island 143.</summary>
public class BootTests
{
	[Fact]
	public void StartBootsIntoTheIslandWithItsUnitsAndTheSavedStock()
	{
		int from;
		lock (TestSetup.Server.Log)
			from = TestSetup.Server.Log.Count;
		Host.GameHost host = IslandBoot.Boot();

		Assert.Equal("143", Application.loadedLevelName);
		Assert.Null(Object.FindObjectOfType<LoaderWait>());
		Assert.Equal("143", Island.CurrentIsland.name);
		// the world's units (Resources Worlds/143) are placed on the island as the first start left them: the hut's
		// bear out, the changer turned into a box
		Assert.Equal(25, UnitPool.Instance.Units.Count);
		Assert.Equal(new[] { "1201", "1202", "1203", "1301", "1301", "1302", "1303", "1305", "1306", "1307", "1308", "1401",
			"300", "300", "400", "500", "500", "6", "600", "600", "700", "830", "831", "880", "881" },
			UnitPool.Instance.Units.Values.Select(u => u.sid.ToString()).OrderBy(s => s));
		// the stock is the one the default save holds, with the tutorial quest's 25 coins
		Assert.Equal(525, Stock.instance.GetMaterialCount(Stock.COINS));
		Assert.Equal(4, Stock.instance.GetMaterialCount(211));
		// the server exchange: time, bundles, save sync
		string[] log;
		lock (host.Server.Log)
			log = host.Server.Log.Skip(from).ToArray();
		Assert.Contains(log, l => l.Contains("user/time"));
		Assert.Contains(log, l => l.Contains("Dependencies.json"));
		Assert.Contains(log, l => l.Contains("sync/push"));
	}
}
