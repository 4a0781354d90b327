using System;
using System.Collections.Generic;
using System.IO;
using EasyMovie;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The tutorial from a new player's first start: the video, the hero's choice, the cut-scene.</summary>
public class TutorialTests
{
	[Fact]
	public void FirstStartPlaysTheVideoTheChoiceAndTheCutSceneAndTheNextStartHasNoTutorial()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "farm-tests", "tutorial-" + Guid.NewGuid().ToString("N") + ".json");
		List<TutorialMoviePlayer.TutorialVideoEventType> video = new List<TutorialMoviePlayer.TutorialVideoEventType>();
		Action<TutorialMoviePlayer.TutorialVideoEventType> onVideo = video.Add;
		TutorialMoviePlayer.OnUserAction += onVideo;
		Host.GameHost host;
		try
		{
			// A fresh start: the video plays to its end and goes, then the hero's choice opens over the locked island.
			host = IslandBoot.Boot(prefs);
			Assert.True(host.Run(300, () => WindowManager.instance.IsWindowOpen(WindowUtility.choosePersonageWindow)), "the hero's choice did not open");
			Assert.Equal(new[] { TutorialMoviePlayer.TutorialVideoEventType.End }, video);
			Assert.Null(Object.FindObjectOfType<TutorialMoviePlayer>());
			Assert.Equal(WorldState.TUTORIAL, WorldManager.instance.worldState);
			Assert.True(InterfaceManager.instance.isHide);
			Assert.False(QuestManager.instance.IsComplete(801));
			Assert.Null(Object.FindObjectOfType<CutsceneController>());

			// The choice starts the cut-scene; it ends, completing its quest and opening the first normal quest.
			IslandBoot.PlayTutorial(host);
		}
		finally
		{
			TutorialMoviePlayer.OnUserAction -= onVideo;
		}
		Assert.Contains(QuestManager.instance.openQuests, q => q.qId == 1);
		Assert.Equal(WorldState.MAIN_WORLD, WorldManager.instance.worldState);
		Assert.False(InterfaceManager.instance.isHide);
		Assert.True(UIButton.canBeClicked);
		JObject saved = JObject.Parse(PrefsManager.GetObj(PrefsTypes.User).ToString());
		Assert.Equal((int)HeroType.Male, (int)saved["heroView"]);
		Assert.True((bool)saved["isTutorialComplete"]);
		Assert.False((bool)saved["isTutorial"]);

		// The next start on the same prefs: no video, no choice, no cut-scene, and the tutorial stays done in the save.
		EngineLoop.Quit();
		host = IslandBoot.Settle(IslandBoot.Boot(prefs));
		Assert.Null(Object.FindObjectOfType<TutorialMoviePlayer>());
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.choosePersonageWindow));
		Assert.Null(Object.FindObjectOfType<CutsceneController>());
		Assert.Equal(HeroType.Male, SceneGameDataManager.instance.HeroView);
		Assert.True(SaveManager.instance.SaveGame());
		Assert.True((bool)JObject.Parse(PrefsManager.GetObj(PrefsTypes.User).ToString())["isTutorialComplete"]);
	}
}
