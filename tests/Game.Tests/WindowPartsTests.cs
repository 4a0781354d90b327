using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The windows whose prefabs the host wires beyond their serialized parts (issue 15), and the speed-up of the
/// hen and the expedition hold's moves and upgrade (issue 17 items 1 and 9); each opened as its game caller opens it.</summary>
public class WindowPartsTests
{
	static GameHost Boot()
	{
		return IslandBoot.Settle(IslandBoot.Boot());
	}

	[Fact]
	public void SpeedUp_OfABuildingUnderConstruction_TakesAGemAndFinishesIt()
	{
		GameHost host = Boot();
		Building site = (Building)UnitPool.Instance.GetUnit(13);
		Tap(site);
		OpenWindow<ConstructWindowController>(WindowUtility.constructWindow).Click();
		Assert.Equal(Unit.UnitState.Upgrade, site.unitState);
		int gems = Count(Stock.GEMS), exp = Count(Stock.EXP);

		// a tap on the building site opens the speed-up window: a gem for the 30 s left
		host.Run(5, null);
		Tap(site);
		host.Run(5, null);
		SpeedWindow speed = OpenWindow<SpeedWindow>(WindowUtility.speedWindow);
		Assert.Equal("1", speed.speedPrice.text);
		speed.Click();
		Assert.Equal(gems - 1, Count(Stock.GEMS));
		host.Run(60, null);
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.speedWindow));
		// built at once: a tap takes its reward and it is level 1
		Tap(site);
		Assert.Equal(1, site.unitLevel);
		Assert.Equal(exp + 5, Count(Stock.EXP));
	}

	[Fact]
	public void SpeedUp_OfAFedHen_TakesAGemAndMakesItsProductReady()
	{
		GameHost host = Boot();
		Animal hen = (Animal)UnitPool.Instance.GetUnit(4);
		Tap(hen);
		Tap(hen);
		Assert.Equal(Unit.UnitState.Product, hen.unitState);
		int gems = Count(Stock.GEMS);

		host.Run(40, null);
		Tap(hen);
		host.Run(5, null);
		SpeedWindow speed = OpenWindow<SpeedWindow>(WindowUtility.speedWindow);
		speed.Click();
		Assert.Equal(gems - 1, Count(Stock.GEMS));
		Assert.Equal(Unit.UnitState.NeedCollect, hen.unitState);
	}
}
