using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Boots the game as the start does (loader scene, then island 143) on a clean engine, on the prefs of a player
/// who has played the tutorial through, on fresh prefs or on those an earlier session left.</summary>
static class IslandBoot
{
	/// <param name="prefs">The prefs file to start on (the player starting again on the same device; a file not there yet:
	/// a new player's first start); null: a copy of the prefs of a player who has played the tutorial through.</param>
	/// <param name="saved">Prefs entries an earlier session left there (key, text), written before the start.</param>
	public static GameHost Boot(string prefs = null, IDictionary<string, string> saved = null)
	{
		if (prefs == null)
		{
			prefs = NewPrefs();
			File.Copy(TutorialPlayed(), prefs);
		}
		ForgetLastRun();
		if (saved != null)
		{
			PlayerPrefs.StoragePath = prefs;
			foreach (KeyValuePair<string, string> entry in saved)
				PlayerPrefs.SetString(entry.Key, entry.Value);
			PlayerPrefs.Save();
		}
		GameHost host = new GameHost(prefs);
		Assert.True(host.Boot(15000, () => host.IslandLive), "island 143 did not come up");
		return host;
	}

	static string tutorialPlayed;
	static DateTime tutorialPlayedAt;

	/// <summary>The prefs a new player leaves who has played the tutorial through and closed the game, played from a
	/// fresh start again once they are 20 s old: the save's clocks (energy comes back one a minute) then stand at a
	/// start from them as at a fresh start.</summary>
	static string TutorialPlayed()
	{
		if (tutorialPlayed == null || DateTime.UtcNow - tutorialPlayedAt > TimeSpan.FromSeconds(20))
		{
			string prefs = FirstStart().PrefsPath;
			EngineLoop.Quit();
			ForgetLastRun();
			if (tutorialPlayed != null)
				File.Delete(tutorialPlayed);
			tutorialPlayed = prefs;
			tutorialPlayedAt = DateTime.UtcNow;
		}
		return tutorialPlayed;
	}

	/// <summary>An entry (key, text) of the prefs a player leaves who has played the tutorial through.</summary>
	internal static string TutorialPlayedEntry(string key)
	{
		return (string)JObject.Parse(File.ReadAllText(TutorialPlayed()))[key];
	}

	/// <summary>The first start's tutorial after its video: the player chooses the hero's look in the game's window
	/// (the boy, as the first saves had him), then the cut-scene plays to its end and completes its quest.</summary>
	internal static void PlayTutorial(GameHost host)
	{
		Assert.True(host.Run(300, () => WindowManager.instance.IsWindowOpen(WindowUtility.choosePersonageWindow)), "the hero's choice did not open");
		ChoosePersonageWindow choose = WindowManager.instance.GetWindow<ChoosePersonageWindow>(WindowUtility.choosePersonageWindow);
		choose.SelectMale();
		choose.Choose();
		Assert.True(host.Run(600, () => QuestManager.instance.IsComplete(801) && Object.FindObjectOfType<CutsceneController>() == null), "the tutorial's cut-scene did not end");
	}

	/// <summary>A new player's first start (fresh prefs), the tutorial played through, the session going on.</summary>
	public static GameHost FirstStart()
	{
		GameHost host = Boot(NewPrefs());
		PlayTutorial(host);
		return host;
	}

	static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "farm-tests", Guid.NewGuid().ToString("N") + ".json");
	}

	/// <summary>Runs on until the island's units are all in and the windows of the start are gone.</summary>
	public static GameHost Settle(GameHost host)
	{
		Assert.True(host.Run(300, () => UnitsManager.instance.isAllUnitsLoaded && WindowManager.instance.IsQueueEmpty()), "the island did not settle");
		return host;
	}

	/// <summary>A clean engine, and what a fresh start of the program begins without that the game's statics keep
	/// through it: GameData's tables (destroyed with the last boot's bundles), the unit registry and its listeners,
	/// the workers' registry (it empties itself when a scene unloads, a subscription the clean engine forgets), the bears'
	/// observer (a hut's bear the last run made but had not yet set up stays subscribed to it), the bank sale's prompt
	/// (shown once a run), the one-second clock's and the server clock's listeners (the last island's production states still counting for
	/// destroyed units; one that throws stops the clock for all after it), the other static events' handlers on
	/// destroyed objects (a hand made twice stays subscribed to the first-window event), and the MainThread object.</summary>
	static void ForgetLastRun()
	{
		EngineLoop.Reset();
		typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(UnitPool).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(UnitPool).GetField("OnAllUnitsLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Personages.WorkersController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Bears.BearMechanicsObserver).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(NotificationManager).GetField("_bankSaleShown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// the touch input's finger, and where it was last (the last run's press would read as a drag)
		typeof(InputController).GetField("currentController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new TouchController());
		typeof(TouchController).GetField("currentFingerID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
		typeof(TouchController).GetField("cursorPositionVector", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Vector3.zero);
		foreach (Type type in typeof(Unit).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Delegate handlers = typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly ? (Delegate)f.GetValue(null) : null;
				if (handlers == null)
					continue;
				if (type == typeof(WorldTimeModel.Timer) || type == typeof(UnixTime))
					handlers = null;
				else
					foreach (Delegate handler in handlers.GetInvocationList())
						if (handler.Target is Object target && target == null)
							handlers = Delegate.Remove(handlers, handler);
				f.SetValue(null, handlers);
			}
		MakeMainThread();
	}
}
