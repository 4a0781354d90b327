using Assets.Scripts.Client.Game.MGGalaxy;
using UnityEngine;
using Xunit;

// The NGUI stand-in under the game's own windows and widgets: buttons whose onClick the game wires
// to its handlers, labels the game writes, tweens it plays over the engine's frames.
public class NguiTests : CleanEngineTest
{
	private static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A help-window tab as the prefab has it: a clickable icon and two backgrounds.</summary>
	private static GameObject Tab(GameObject window, string name)
	{
		GameObject tab = Child(window, name);
		Child(tab, "BackgroundIcon").AddComponent<UIButton>();
		Child(tab, "InactiveBackground");
		Child(tab, "ActiveBackground");
		return tab;
	}

	private static bool Highlighted(GameObject tab)
	{
		return tab.transform.Find("ActiveBackground").gameObject.activeSelf && !tab.transform.Find("InactiveBackground").gameObject.activeSelf;
	}

	[Fact]
	public void HelpWindowTabButtonsReachTheWindowsHandlers()
	{
		GameObject window = new GameObject("MGGalaxyHelpWindow");
		window.SetActive(false);
		MGGalaxyHelpWindowController controller = window.AddComponent<MGGalaxyHelpWindowController>();
		GameObject descriptionTab = Tab(window, "DescriptionTab");
		GameObject boosterTab = Tab(window, "BoosterTab");
		GameObject debuffTab = Tab(window, "DebuffTab");
		GameObject descriptionPage = Child(window, "DescriptionPage");
		GameObject boosterPage = Child(window, "BoosterPage");
		GameObject debuffPage = Child(window, "DebuffPage");
		Set(controller, "_descriptionTab", descriptionTab);
		Set(controller, "_boosterTab", boosterTab);
		Set(controller, "_debuffTab", debuffTab);
		Set(controller, "_descriptionPage", descriptionPage);
		Set(controller, "_boosterPage", boosterPage);
		Set(controller, "_debuffPage", debuffPage);
		window.SetActive(true);

		// Start wires the tab buttons and opens on the description page.
		EngineLoop.RunFrame();
		Assert.True(descriptionPage.activeSelf && Highlighted(descriptionTab));
		Assert.False(boosterPage.activeSelf || debuffPage.activeSelf || Highlighted(boosterTab) || Highlighted(debuffTab));

		boosterTab.transform.Find("BackgroundIcon").gameObject.SendMessage("OnClick");
		Assert.True(boosterPage.activeSelf && Highlighted(boosterTab));
		Assert.False(descriptionPage.activeSelf || debuffPage.activeSelf || Highlighted(descriptionTab) || Highlighted(debuffTab));

		debuffTab.transform.Find("BackgroundIcon").gameObject.SendMessage("OnClick");
		Assert.True(debuffPage.activeSelf && Highlighted(debuffTab));
		Assert.False(descriptionPage.activeSelf || boosterPage.activeSelf || Highlighted(descriptionTab) || Highlighted(boosterTab));
	}

	[Fact]
	public void PurchaseTipAddsUpItsCountAndFadesWhileRisingThenStartsOverAfterThreeQuietSeconds()
	{
		GameObject parent = new GameObject("panel");
		GameObject go = Child(parent, "PurchaseTip");
		go.SetActive(false);
		PurchaseTip tip = go.AddComponent<PurchaseTip>();
		UILabel label = go.AddComponent<UILabel>();
		TweenPosition tweenPosition = go.AddComponent<TweenPosition>();
		TweenAlpha tweenAlpha = go.AddComponent<TweenAlpha>();
		tweenPosition.enabled = false;
		tweenAlpha.enabled = false;
		Set(tip, "tweenPosition", tweenPosition);
		Set(tip, "tweenAlpha", tweenAlpha);
		Set(tip, "countLabel", label);
		go.SetActive(true);

		// As InitHint sets it up away from the confirm panel: rise 200 units and fade out.
		tip.positionFrom = Vector3.zero;
		tip.positionTo = new Vector3(0f, 200f, 0f);
		tip.alphaFrom = 1f;
		tip.alphaTo = 0f;
		tip.ShowHint(5);
		Assert.Equal("[89FF79FF]+5", label.text);

		EngineLoop.RunFrames(15);
		Assert.InRange(label.alpha, 0.4f, 0.6f);
		Assert.InRange(go.transform.localPosition.y, 80f, 120f);

		// A second gain within 3 s adds up and restarts both tweens and the 3 s timer.
		EngineLoop.RunFrames(30);
		tip.ShowHint(5);
		Assert.Equal("[89FF79FF]+10", label.text);
		Assert.Equal(1f, label.alpha);
		EngineLoop.RunFrames(45);
		Assert.Equal(0f, label.alpha);
		Assert.Equal(200f, go.transform.localPosition.y);
		tip.ShowHint(-3);
		Assert.Equal("[89FF79FF]+7", label.text);

		// After 3 quiet seconds the count starts over.
		EngineLoop.RunFrames(95);
		tip.ShowHint(-3);
		Assert.Equal("[FFFFFFFF]-3", label.text);
	}
}
