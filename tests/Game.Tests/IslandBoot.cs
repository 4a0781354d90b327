using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Boots the game as the start does (loader scene, then island 143) on a clean engine and fresh prefs.</summary>
static class IslandBoot
{
	public static GameHost Boot()
	{
		EngineLoop.Reset();
		// Values that live for the whole run in the game: the unit registry and its listeners, and the tables
		// GameData has handed out (a clean engine has destroyed them).
		typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(UnitPool).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(UnitPool).GetField("OnAllUnitsLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// WebRequestPost's static constructor makes the run's one MainThread object; a clean engine has lost it.
		new GameObject("MainThread").AddComponent<MainThread>().Init();
		string prefs = Path.Combine(Path.GetTempPath(), "farm-tests", Guid.NewGuid().ToString("N") + ".json");
		GameHost host = new GameHost(prefs);
		Assert.True(host.Boot(3000, () => host.IslandLive), "island 143 did not come up");
		return host;
	}
}
