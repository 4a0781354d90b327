using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Jobs 12-15 (jobs.md §2): bears, timed and treasure objects, quests, level up; each run from the start.</summary>
public class JobsProgressTests
{
	static int Count(int sid)
	{
		return Stock.instance.GetMaterialCount(sid);
	}

	static int Requests(GameHost host, string ctrAct)
	{
		lock (host.Server.Received)
			return host.Server.Received.Count(r => r.ContainsKey("ctr") && r.ContainsKey("act") && r["ctr"] + "/" + r["act"] == ctrAct);
	}

	// ---------------- job 15: level up and rewards ----------------

	[Fact]
	public void ExperienceRaisesTheLevelsPaysTheirBonusesRefillsEnergyAndShowsTheWindow()
	{
		GameHost host = IslandBoot.Boot();
		int coins = Count(Stock.COINS), gems = Count(Stock.GEMS), pushes = Requests(host, "sync/push");
		Stock.instance.Take(Stock.FANTASY, 10);

		// 70 experience passes level 2 (20) and level 3 (60) in one gain
		Stock.instance.Add(Stock.EXP, 70);

		Assert.Equal(3, UserManager.instance.userLevel);
		Assert.Equal(120, UserManager.instance.needExp);
		// the bonuses of the levels left: 1 (20 coins, 1 gem) and 2 (40 coins, 1 gem)
		Assert.Equal(coins + 60, Count(Stock.COINS));
		Assert.Equal(gems + 2, Count(Stock.GEMS));
		Assert.True(host.Run(120, () => WindowManager.instance.IsWindowOpen(WindowUtility.levelUpWindow)), "no level-up window");
		// energy is refilled to the new level's limit
		Assert.Equal(65, Stock.instance.energyLimit);
		Assert.Equal(65, Count(Stock.FANTASY));
		// each level reached is synced with the server
		Assert.True(host.Run(120, () => Requests(host, "sync/push") >= pushes + 2), "no sync/push after level up");
		SaveManager.instance.SaveGame();
		Assert.Contains("\"levels\":3", PlayerPrefs.GetString("User").Replace(" ", ""));
	}
}
