using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in's life cycle as the game's own behaviours use it: Start, OnEnable/OnDisable,
// coroutines started and stopped by name, WaitForSeconds and WaitForFixedUpdate over game time.
public class EngineTests : CleanEngineTest
{
	[Fact]
	public void AlphaCoroFadesItsSpriteOverAboutOneSecondOfGameTime()
	{
		GameObject go = new GameObject("fade");
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		go.AddComponent<AlphaCoro>();

		// Start runs on the first frame and the fade then steps once per physics tick by that tick's time.
		EngineLoop.RunFrames(15);
		Assert.InRange(sprite.color.a, 0.45f, 0.55f);

		EngineLoop.RunFrames(12);
		Assert.True(sprite.color.a > 0f);

		EngineLoop.RunFrames(6);
		Assert.Equal(0f, sprite.color.a);
	}

	[Fact]
	public void RibbonAnimationStepsFramesWhileEnabledAndResumesWhereItStopped()
	{
		Lang.LocaleDictionary locale = Lang.localeDictionary;
		Lang.localeDictionary = new Lang.LocaleDictionary();
		try
		{
			GameObject go = new GameObject("ribbon");
			go.SetActive(false);
			RibbonAnimation ribbon = go.AddComponent<RibbonAnimation>();
			UILabel label = go.AddComponent<UILabel>();
			UISprite sprite = go.AddComponent<UISprite>();
			Set(ribbon, "ribbonLabel", label);
			Set(ribbon, "ribbonSprite", sprite);
			go.SetActive(true);

			// One sprite frame every 0.1 s of game time (3 or 4 engine frames).
			EngineLoop.RunFrames(8);
			Assert.Equal(Lang.localeDictionary["flash:1507732821170"], label.text);
			Assert.Equal("Frame2", sprite.spriteName);

			// OnDisable stops the coroutine by name: no frame changes while the object is off.
			go.SetActive(false);
			EngineLoop.RunFrames(30);
			Assert.Equal("Frame2", sprite.spriteName);

			// OnEnable starts it again; the frames carry on from where they were and wrap after Frame12.
			go.SetActive(true);
			List<string> shown = new List<string>();
			for (int i = 0; i < 50; i++)
			{
				EngineLoop.RunFrame();
				if (shown.Count == 0 || shown[shown.Count - 1] != sprite.spriteName)
					shown.Add(sprite.spriteName);
			}
			Assert.Equal(new[] { "Frame2", "Frame3", "Frame4", "Frame5", "Frame6", "Frame7", "Frame8", "Frame9", "Frame10", "Frame11", "Frame12", "Frame1" }, shown.GetRange(0, 12));
		}
		finally
		{
			Lang.localeDictionary = locale;
		}
	}
}
