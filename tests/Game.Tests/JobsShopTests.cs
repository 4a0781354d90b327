using System.Collections;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

public class JobsShopTests
{
	readonly ITestOutputHelper output;
	public JobsShopTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Scratch()
	{
		GameHost host = IslandBoot.Boot();
		host.WireShopParts();
		Assert.True(host.Run(300, () => WindowManager.instance.IsQueueEmpty()));
		Cinema cinema = UnitPool.Instance.Units.Values.OfType<Cinema>().Single();
		output.WriteLine("before " + string.Join(",", WindowManager.instance.WindowsQueue.Select(q => q.Name + ":" + q.Window.gameObject.activeSelf)));
		cinema.Clicked();
		host.Run(5, null);
		output.WriteLine("queue " + string.Join(",", WindowManager.instance.WindowsQueue.Select(q => q.Name)));
		WatchAddWindow w = WindowManager.instance.GetWindow<WatchAddWindow>(WindowUtility.watchAddWindow);
		output.WriteLine("open " + WindowManager.instance.IsWindowOpen(WindowUtility.watchAddWindow));
		output.WriteLine("rewards " + w.GetComponentsInChildren<CinemaRewardItem>().Length + " " + string.Join(",", w.GetComponentsInChildren<CinemaRewardItem>().Select(r => r.RewardVO.sid)));
		output.WriteLine("watch " + w.watchAddContainer.activeSelf + " give " + w.giveRewardContainer.activeSelf);
		w.ClickOnWatchAddButton();
		host.Run(30, null);
		output.WriteLine("watch " + w.watchAddContainer.activeSelf + " give " + w.giveRewardContainer.activeSelf + " items " + w.curItems.Count);
		output.WriteLine("counter " + UnityAds.AdvertisingManager.Instance.WatchAddCounter + " " + PlayerPrefs.GetInt("WatchAddCounter"));
		w.CloseWindow();
		host.Run(5, null);
		output.WriteLine("open " + WindowManager.instance.IsWindowOpen(WindowUtility.watchAddWindow));
	}
}
