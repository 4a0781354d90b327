using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The farm: fields, animals, map resources, factories, construction.</summary>
public class JobsFarmTests
{
	[Fact]
	public void PlantAFieldLetItRipenAndHarvest()
	{
		Host.GameHost host = IslandBoot.Settle(IslandBoot.FirstStart());
		FieldTile field = (FieldTile)UnitPool.Instance.GetUnit(2), other = (FieldTile)UnitPool.Instance.GetUnit(3);
		int coins = Stock.instance.GetMaterialCount(Stock.COINS);
		int wheat = Stock.instance.GetMaterialCount(211), exp = Stock.instance.GetMaterialCount(Stock.EXP);

		// A tap on the bare field opens the plant window; the finger goes down on the wheat card (210: 5 coins, 60 s) and
		// drags it out (NGUI's press and drag on the card), and the hand it becomes goes over both fields.
		Tap(host, field);
		ProductFieldWindow window = WindowManager.instance.GetWindow<ProductFieldWindow>(WindowUtility.productFieldWindow);
		PlantItem wheatCard = window.plantItems.Single(i => i.sid == 210);
		Assert.Equal("5", Field<UILabel>(wheatCard, "_priceLabel").text);
		DragOut(host, wheatCard);
		Assert.False(window.isWindowOpened);
		DragOver(host, field, other);
		Assert.Equal(coins - 10, Stock.instance.GetMaterialCount(Stock.COINS));
		Assert.Equal(Unit.UnitState.Product, field.unitState);
		Assert.Equal(Unit.UnitState.Product, other.unitState);
		JObject saved = SavedUnit(2);
		Assert.Equal("210", (string)saved["extraInfo"][0]);
		Assert.InRange((int)saved["crafted"], UnixTime.instance.GetNowTime() + 59, UnixTime.instance.GetNowTime() + 60); // planted a few frames ago

		// A minute later both are ripe; a tap gives the harvest hand, pressed and pulled over both.
		Pass(host, 61);
		Assert.Equal(Unit.UnitState.NeedCollect, field.unitState);
		Tap(host, field);
		DragHand(host, field, other);
		Assert.Equal(wheat + 4, Stock.instance.GetMaterialCount(211));
		Assert.Equal(exp + 2, Stock.instance.GetMaterialCount(Stock.EXP));
		Assert.Equal(Unit.UnitState.None, other.unitState);
		Assert.Equal("0", (string)SavedUnit(2)["extraInfo"][0]);
	}

	/// <summary>The finger goes down on a card of the plant window and drags it out (NGUI's press and drag on the card).</summary>
	static void DragOut(Host.GameHost host, PlantItem card)
	{
		Input.PressPointer(new Vector3(Screen.width / 2f, Screen.height / 5f, 0f));
		host.Run(1, null);
		Message(card, "OnPress", true);
		Message(card, "OnDragStart");
	}

	[Fact]
	public void FeedAnAnimalAndCollectItsProduct()
	{
		Host.GameHost host = Boot();
		Animal hen = (Animal)UnitPool.Instance.GetUnit(4);
		int wheat = Stock.instance.GetMaterialCount(211), eggs = Stock.instance.GetMaterialCount(411);

		// A double tap feeds the hen its level's food (one wheat); two minutes later a double tap collects the egg.
		Tap(host, hen);
		Tap(host, hen);
		Assert.Equal(wheat - 1, Stock.instance.GetMaterialCount(211));
		Assert.Equal(Unit.UnitState.Product, hen.unitState);
		Pass(host, 121);
		Assert.Equal(Unit.UnitState.NeedCollect, hen.unitState);
		Tap(host, hen);
		Tap(host, hen);
		Assert.Equal(eggs + 1, Stock.instance.GetMaterialCount(411));
		Assert.Equal(Unit.UnitState.None, hen.unitState);
		Assert.Equal(9, (int)SavedUnit(4)["capacity"]);
	}

	[Fact]
	public void WorkerClearsATreeTapByTap()
	{
		Host.GameHost host = Boot();
		Resource tree = (Resource)UnitPool.Instance.GetUnit(5);
		int energy = Stock.instance.GetMaterialCount(4), wood = Stock.instance.GetMaterialCount(501);

		// Three taps on the tree (capacity 3), a second or more apart: the hero walks there and kicks it three
		// times, one energy each; the last kick clears it.
		for (int i = 0; i < 3; i++)
		{
			Tap(host, tree);
			host.Run(40, null);
		}
		Pass(host, 30);
		Assert.Equal(energy - 3, Stock.instance.GetMaterialCount(4));
		Assert.True(Stock.instance.GetMaterialCount(501) >= wood + 3);
		Assert.True(tree == null, "the cleared tree is still on the island");
		Assert.Null(SavedUnit(5));
	}

	[Fact]
	public void BakeryCraftsARecipeAndItsProductIsTaken()
	{
		Host.GameHost host = Boot();
		Building bakery = (Building)UnitPool.Instance.GetUnit(7);
		int wheat = Stock.instance.GetMaterialCount(211), eggs = Stock.instance.GetMaterialCount(411), bread = Stock.instance.GetMaterialCount(602);

		// A tap opens the bakery's production window; the player picks bread (recipe 601: two wheat and an egg,
		// 90 s) in the pool and presses the craft button of the recipe panel.
		Tap(host, bakery);
		host.Run(10, null);
		ProductionWindowController window = WindowManager.instance.GetWindow<ProductionWindowController>(WindowUtility.productionWindow);
		Assert.True(window.isWindowOpened);
		ProductionWindowPoolItem cell = window.GetComponentsInChildren<ProductionWindowPoolItem>().Single(i => i.Sid == 602);
		cell.GetComponentInChildren<ProductionItemAvailableState>().SelectClick();
		window.GetComponentInChildren<RecipeWindowItemResult>().CraftButonClick();
		Assert.Equal(wheat - 2, Stock.instance.GetMaterialCount(211));
		Assert.Equal(eggs - 1, Stock.instance.GetMaterialCount(411));
		Assert.Equal(Unit.UnitState.Product, bakery.unitState);
		Assert.Equal("601", (string)SavedUnit(7)["extraInfo"][0]);

		// With the window still open, the bar runs out after 90 s and offers the bread; the take button collects it.
		Pass(host, 91);
		Assert.Equal(Unit.UnitState.NeedCollect, bakery.unitState);
		window.GetComponentInChildren<ProgressBarTakeStateUI>().TakeButonClick();
		Assert.Equal(bread + 1, Stock.instance.GetMaterialCount(602));
		Assert.Equal(Unit.UnitState.None, bakery.unitState);
		Assert.Equal("0", (string)SavedUnit(7)["extraInfo"][0]);
	}

	[Fact]
	public void BuildingIsConstructedWithMaterialsAndOpensForProduction()
	{
		Host.GameHost host = Boot();
		Building site = (Building)UnitPool.Instance.GetUnit(13);
		// The bakery still at level 0 stands in zone 2: the player opens it first (three of the six wood).
		OpenZoneOf(host, site);
		int wood = Stock.instance.GetMaterialCount(501), exp = Stock.instance.GetMaterialCount(Stock.EXP);

		// A tap on the bakery opens its construction window (two wood, 30 s); the build button
		// takes the wood and starts the construction.
		Tap(host, site);
		ConstructWindowController window = WindowManager.instance.GetWindow<ConstructWindowController>(WindowUtility.constructWindow);
		Assert.True(window.isWindowOpened);
		Assert.Equal("3/2", window.GetComponentInChildren<ConstructionItem>().haveNeedCountLabel.text);
		window.Click();
		Assert.Equal(wood - 2, Stock.instance.GetMaterialCount(501));
		Assert.Equal(Unit.UnitState.Upgrade, site.unitState);
		Assert.Equal(UnixTime.instance.GetNowTime() + 30, (int)SavedUnit(13)["upgrade"]);

		// Built 30 s later; a tap takes the building's reward and it is level 1, saved so, and a tap now opens
		// its production window.
		Pass(host, 31);
		Tap(host, site);
		Assert.Equal(1, site.unitLevel);
		Assert.Equal(exp + 5, Stock.instance.GetMaterialCount(Stock.EXP));
		Assert.Equal(1, (int)SavedUnit(13)["level"]);
		Tap(host, site);
		Assert.True(WindowManager.instance.GetWindow(WindowUtility.productionWindow).isWindowOpened);
	}

	[Fact]
	public void FieldWithTooFewCoinsForTheSeedIsNotPlanted()
	{
		Host.GameHost host = Boot();
		FieldTile field = (FieldTile)UnitPool.Instance.GetUnit(2);
		Stock.instance.Take(Stock.COINS, Stock.instance.GetMaterialCount(Stock.COINS) - 4);

		// Wheat costs 5 coins; with 4 the hand over the field plants nothing, takes nothing and offers the bank.
		Tap(host, field);
		PlantItem wheatCard = WindowManager.instance.GetWindow<ProductFieldWindow>(WindowUtility.productFieldWindow).plantItems.Single(i => i.sid == 210);
		DragOut(host, wheatCard);
		DragOver(host, field);
		host.Run(60, null);
		OpenWindow<BankWindow>(WindowUtility.bankWindow);
		Assert.Equal(4, Stock.instance.GetMaterialCount(Stock.COINS));
		Assert.Equal(Unit.UnitState.None, field.unitState);
		Assert.Equal("0", field.ExtraInfo);
	}

	[Fact]
	public void WorkerWithoutEnergyLeavesTheTreeStanding()
	{
		Host.GameHost host = Boot();
		Resource tree = (Resource)UnitPool.Instance.GetUnit(5);
		int wood = Stock.instance.GetMaterialCount(501);
		Stock.instance.Take(4, Stock.instance.GetMaterialCount(4));

		Tap(host, tree);
		Pass(host, 10);
		Assert.Equal(0, Stock.instance.GetMaterialCount(4));
		Assert.Equal(wood, Stock.instance.GetMaterialCount(501));
		Assert.Equal(3, tree.capacity);
	}

	[Fact]
	public void FactoryBoostPaysGemsAndDeliversAtOnce()
	{
		Host.GameHost host = Boot();
		Building bakery = (Building)UnitPool.Instance.GetUnit(7);
		Tap(host, bakery);
		host.Run(10, null);
		ProductionWindowController window = WindowManager.instance.GetWindow<ProductionWindowController>(WindowUtility.productionWindow);
		window.GetComponentsInChildren<ProductionWindowPoolItem>().Single(i => i.Sid == 602).GetComponentInChildren<ProductionItemAvailableState>().SelectClick();
		window.GetComponentInChildren<RecipeWindowItemResult>().CraftButonClick();
		int gems = Stock.instance.GetMaterialCount(Stock.GEMS), bread = Stock.instance.GetMaterialCount(602);

		// The bar's boost button: bread at once, for the recipe's speed-up price in gems.
		ProgressBarWorkStateUI bar = window.GetComponentInChildren<ProgressBarWorkStateUI>();
		int price = int.Parse(((UILabel)Field(bar, "_speedUpLabel")).text);
		bar.BoostClick();
		host.Run(60, null);
		Assert.Equal(gems - price, Stock.instance.GetMaterialCount(Stock.GEMS));
		Assert.Equal(bread + 1, Stock.instance.GetMaterialCount(602));
		Assert.Equal(Unit.UnitState.None, bakery.unitState);
	}

	[Fact]
	public void ConstructionShortOfMaterialsTakesNothingUntilTheShortfallIsBought()
	{
		Host.GameHost host = Boot();
		Building site = (Building)UnitPool.Instance.GetUnit(13);
		OpenZoneOf(host, site);
		Stock.instance.Take(501, Stock.instance.GetMaterialCount(501) - 1);
		int gems = Stock.instance.GetMaterialCount(Stock.GEMS);

		// One wood of two: the build button does nothing.
		Tap(host, site);
		ConstructWindowController window = WindowManager.instance.GetWindow<ConstructWindowController>(WindowUtility.constructWindow);
		window.Click();
		Assert.Equal(1, Stock.instance.GetMaterialCount(501));
		Assert.Equal(Unit.UnitState.None, site.unitState);

		// The row's buy button pays the missing wood in gems (its price per piece), then the build starts.
		ConstructionItem row = window.GetComponentInChildren<ConstructionItem>();
		int price = row.GetPriceForAllNeedCount();
		Assert.True(price > 0);
		row.BuyMaterials();
		Assert.Equal(gems - price, Stock.instance.GetMaterialCount(Stock.GEMS));
		Assert.Equal(2, Stock.instance.GetMaterialCount(501));
		window.Click();
		Assert.Equal(0, Stock.instance.GetMaterialCount(501));
		Assert.Equal(Unit.UnitState.Upgrade, site.unitState);
	}

	/// <summary>Boots into island 143 and waits until its units have started (the touch blocker is gone).</summary>
	static Host.GameHost Boot()
	{
		return IslandBoot.Settle(IslandBoot.Boot());
	}

	/// <summary>The unit as the game saves it (SaveManager.SaveGame writes the island's units to prefs "143").</summary>
	static JObject SavedUnit(int id)
	{
		return (JObject)SavedUnits()[id.ToString()];
	}
}
