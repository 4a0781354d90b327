using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 12-15 (jobs.md §2): bears, timed and treasure objects, quests, level up; each run from the start.</summary>
public class JobsProgressTests
{
	/// <summary>The start (IslandBoot), then mends of prefabs the game's scene holds and the host's lacks so far:
	/// the feed bubble's collider (FeedSample.SetVisible reads it whenever a window switches the HUD), the flying
	/// reward icon PrefabsManager.buyedItem (QuestManager.CompleteQuest flies each bonus) and ParticleManager's
	/// particle prefabs, one per ParticleType (PurchaseTip puffs one whenever gems are spent).</summary>
	static GameHost Boot()
	{
		GameHost host = IslandBoot.Boot();
		foreach (FeedSample bubble in Resources.FindObjectsOfTypeAll<FeedSample>())
			if (bubble.GetComponent<Collider>() == null)
				bubble.gameObject.AddComponent<BoxCollider>();
		PrefabsManager prefabs = PrefabsManager.instance;
		if (prefabs.buyedItem == null)
		{
			GameObject item = new GameObject("buyedItem");
			item.transform.SetParent(prefabs.feedSample.transform.parent, false);
			item.AddComponent<UI2DSprite>();
			CollectedItem collected = item.AddComponent<CollectedItem>();
			collected.shine = new GameObject("shine");
			collected.shine.transform.SetParent(item.transform, false);
			prefabs.buyedItem = item;
		}
		List<GameObject> particles = (List<GameObject>)typeof(ParticleManager).GetField("particlesPrefabs",
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ParticleManager.instance);
		foreach (ParticleType type in System.Enum.GetValues(typeof(ParticleType)))
			if (particles.Count <= (int)type)
			{
				GameObject particle = new GameObject(type.ToString());
				particle.transform.SetParent(prefabs.feedSample.transform.parent, false);
				particle.AddComponent<ParticleSystem>();
				particle.AddComponent<Renderer>();
				particles.Add(particle);
			}
		return host;
	}

	static int Count(int sid)
	{
		return Stock.instance.GetMaterialCount(sid);
	}

	static int Requests(GameHost host, string ctrAct)
	{
		lock (host.Server.Received)
			return host.Server.Received.Count(r => r.ContainsKey("ctr") && r.ContainsKey("act") && r["ctr"] + "/" + r["act"] == ctrAct);
	}

	// ---------------- job 14: quests, chapters and daily quests ----------------

	[Fact]
	public void GettingTheMaterialsCompletesTheQuestOpensItsChildAndTheQuestWindowSkipsThatForGems()
	{
		GameHost host = Boot();
		int coins = Count(Stock.COINS), exp = Count(Stock.EXP), gems = Count(Stock.GEMS);
		Assert.True(QuestManager.instance.IsOpenQuest(1));

		// quest 1 asks for two of material 211 to come into the stock
		Stock.instance.Add(211, 2);
		Assert.True(host.Run(60, () => !QuestManager.instance.IsOpenQuest(1)), "quest 1 not completed");

		Assert.Equal(coins + 30, Count(Stock.COINS));
		Assert.Equal(exp + 5, Count(Stock.EXP));
		Assert.True(QuestManager.instance.IsOpenQuest(2));
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.questRewardWindow)), "no reward window");
		WindowManager.instance.GetWindow(WindowUtility.questRewardWindow).CloseWindow();
		host.Run(30, () => WindowManager.instance.IsQueueEmpty());

		// the HUD's quest button lists the open quest; its mission is skipped for gems
		new GameObject("HUD").AddComponent<ButtonManager>().OpenWindow(OpenWindowFromPanel.OpenQuest);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.questWindow)), "no quest window");
		MissionTargetItem mission = Object.FindObjectOfType<MissionTargetItem>();
		mission.SkipQuest();
		Assert.True(host.Run(60, () => !QuestManager.instance.IsOpenQuest(2)), "quest 2 not completed");

		Assert.Equal(gems - 5, Count(Stock.GEMS));
		Assert.Equal(coins + 30 + 60, Count(Stock.COINS));
		// the finished quests are saved and pushed to the server
		SaveManager.instance.SaveGame();
		string saved = PlayerPrefs.GetString("User");
		Assert.Contains("\"2\":{\"finish\":", saved.Replace(" ", ""));
	}

	// ---------------- job 15: level up and rewards ----------------

	[Fact]
	public void ExperienceRaisesTheLevelsPaysTheirBonusesRefillsEnergyAndShowsTheWindow()
	{
		GameHost host = Boot();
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
