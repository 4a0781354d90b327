using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

public class JobsFriendsTests
{
	readonly ITestOutputHelper output;
	public JobsFriendsTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Explore()
	{
		Host.GameHost host = IslandBoot.Boot();
		try
		{
			host.RegisterFriendIsland();
			FriendScrollItem[] items = Resources.FindObjectsOfTypeAll<FriendScrollItem>().Where(i => i.gameObject.activeInHierarchy).ToArray();
			output.WriteLine("items " + items.Length + " ids " + string.Join(",", items.Select(i => i.Id)));
			FriendScrollItem offline = items.First(i => i.Id == "1");
			offline.SendMessage("OnClick");
			bool ok = host.Run(600, () => Island.CurrentIsland != null && Island.CurrentIsland.name == "193");
			host.Run(120, null);
			Unit[] units = Resources.FindObjectsOfTypeAll<Unit>().Where(u => u.gameObject.activeInHierarchy).ToArray();
			output.WriteLine("alive units " + string.Join(",", units.Select(u => u.name + ":" + u.GetType().Name + ":" + (u.GetComponentInChildren<BonusItem>() != null))));
			output.WriteLine("ok " + ok + " level " + Application.loadedLevelName + " live " + host.IslandLive + " friend " + WorldManager.instance.IsFriendWorld);
			output.WriteLine("units " + string.Join(",", UnitPool.Instance.Units.Values.Select(u => u.sid + ":" + u.GetType().Name)));
			output.WriteLine("free " + Stock.instance.freeGuestAction + " 180=" + Stock.instance.GetMaterialCount(180));
		}
		finally
		{
			FriendData.instance.ClearFriendData();
		}
	}
}
