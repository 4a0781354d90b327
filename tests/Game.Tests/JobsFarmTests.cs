using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 1-5 of jobs.md §2 (the farm): fields, animals, map resources, factories, construction.</summary>
public class JobsFarmTests : IDisposable
{
	public void Dispose()
	{
		ForgetDestroyedHandlers();
	}

	[Fact]
	public void Job1_PlantAFieldLetItRipenAndHarvest()
	{
		Host.GameHost host = Boot();
		FieldTile field = (FieldTile)UnitPool.Instance.GetUnit(2), other = (FieldTile)UnitPool.Instance.GetUnit(3);
		int coins = Stock.instance.GetMaterialCount(Stock.COINS);
		int wheat = Stock.instance.GetMaterialCount(211), exp = Stock.instance.GetMaterialCount(Stock.EXP);

		// A tap on the bare field opens the plant window; the player drags the wheat card (210: 5 coins, 60 s)
		// out, and the hand it becomes over both fields.
		Tap(field);
		ProductFieldWindow window = WindowManager.instance.GetWindow<ProductFieldWindow>(WindowUtility.productFieldWindow);
		PlantItem wheatCard = window.plantItems.Single(i => i.sid == 210);
		host.Run(1, null);
		Message(wheatCard, "OnPress", true);
		Message(wheatCard, "OnDragStart");
		Assert.False(window.isWindowOpened);
		HandTrigger trigger = Object.FindObjectOfType<HandTrigger>();
		Message(trigger, "OnTriggerEnter", field.GetComponent<Collider>());
		Message(trigger, "OnTriggerEnter", other.GetComponent<Collider>());
		Hand.instance.MouseUp();
		Assert.Equal(coins - 10, Stock.instance.GetMaterialCount(Stock.COINS));
		Assert.Equal(Unit.UnitState.Product, field.unitState);
		Assert.Equal(Unit.UnitState.Product, other.unitState);
		JObject saved = SavedUnit(2);
		Assert.Equal("210", (string)saved["extraInfo"][0]);
		Assert.Equal(UnixTime.instance.GetNowTime() + 60, (int)saved["crafted"]);

		// A minute later both are ripe; a tap gives the harvest hand, pressed and pulled over both.
		Pass(host, 61);
		Assert.Equal(Unit.UnitState.NeedCollect, field.unitState);
		Tap(field);
		Hand.instance.MouseDown();
		Message(trigger, "OnTriggerEnter", field.GetComponent<Collider>());
		Message(trigger, "OnTriggerEnter", other.GetComponent<Collider>());
		Hand.instance.MouseUp();
		Assert.Equal(wheat + 4, Stock.instance.GetMaterialCount(211));
		Assert.Equal(exp + 2, Stock.instance.GetMaterialCount(Stock.EXP));
		Assert.Equal(Unit.UnitState.None, other.unitState);
		Assert.Equal("0", (string)SavedUnit(2)["extraInfo"][0]);
	}

	[Fact]
	public void Job2_FeedAnAnimalAndCollectItsProduct()
	{
		Host.GameHost host = Boot();
		Animal hen = (Animal)UnitPool.Instance.GetUnit(4);
		int wheat = Stock.instance.GetMaterialCount(211), eggs = Stock.instance.GetMaterialCount(411);

		// A double tap feeds the hen its level's food (one wheat); two minutes later a double tap collects the egg.
		Tap(hen);
		Tap(hen);
		Assert.Equal(wheat - 1, Stock.instance.GetMaterialCount(211));
		Assert.Equal(Unit.UnitState.Product, hen.unitState);
		Pass(host, 121);
		Assert.Equal(Unit.UnitState.NeedCollect, hen.unitState);
		Tap(hen);
		Tap(hen);
		Assert.Equal(eggs + 1, Stock.instance.GetMaterialCount(411));
		Assert.Equal(Unit.UnitState.None, hen.unitState);
		Assert.Equal(9, (int)SavedUnit(4)["capacity"]);
	}

	[Fact]
	public void Job3_WorkerClearsATreeTapByTap()
	{
		Host.GameHost host = Boot();
		Resource tree = (Resource)UnitPool.Instance.GetUnit(5);
		int energy = Stock.instance.GetMaterialCount(4), wood = Stock.instance.GetMaterialCount(501);

		// Three taps on the tree (capacity 3), a second or more apart: the hero walks there and kicks it three
		// times, one energy each; the last kick clears it.
		for (int i = 0; i < 3; i++)
		{
			Tap(tree);
			host.Run(40, null);
		}
		Pass(host, 30);
		Assert.Equal(energy - 3, Stock.instance.GetMaterialCount(4));
		Assert.True(Stock.instance.GetMaterialCount(501) >= wood + 3);
		Assert.True(tree == null, "the cleared tree is still on the island");
		Assert.Null(SavedUnit(5));
	}

	[Fact]
	public void Job4_BakeryCraftsARecipeAndItsProductIsTaken()
	{
		Host.GameHost host = Boot();
		Building bakery = (Building)UnitPool.Instance.GetUnit(7);
		int wheat = Stock.instance.GetMaterialCount(211), eggs = Stock.instance.GetMaterialCount(411), bread = Stock.instance.GetMaterialCount(602);

		// A tap opens the bakery's production window; the player picks bread (recipe 601: two wheat and an egg,
		// 90 s) in the pool and presses the craft button of the recipe panel.
		Tap(bakery);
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
	public void Job5_BuildingIsConstructedWithMaterialsAndOpensForProduction()
	{
		Host.GameHost host = Boot();
		Building site = (Building)UnitPool.Instance.GetUnit(13);
		int wood = Stock.instance.GetMaterialCount(501), exp = Stock.instance.GetMaterialCount(Stock.EXP);

		// A tap on the bakery still at level 0 opens its construction window (two wood, 30 s); the build button
		// takes the wood and starts the construction.
		Tap(site);
		ConstructWindowController window = WindowManager.instance.GetWindow<ConstructWindowController>(WindowUtility.constructWindow);
		Assert.True(window.isWindowOpened);
		Assert.Equal("6/2", window.GetComponentInChildren<ConstructionItem>().haveNeedCountLabel.text);
		window.Click();
		Assert.Equal(wood - 2, Stock.instance.GetMaterialCount(501));
		Assert.Equal(Unit.UnitState.Upgrade, site.unitState);
		Assert.Equal(UnixTime.instance.GetNowTime() + 30, (int)SavedUnit(13)["upgrade"]);

		// Built 30 s later; a tap takes the building's reward and it is level 1, saved so, and a tap now opens
		// its production window.
		Pass(host, 31);
		Tap(site);
		Assert.Equal(1, site.unitLevel);
		Assert.Equal(exp + 5, Stock.instance.GetMaterialCount(Stock.EXP));
		Assert.Equal(1, (int)SavedUnit(13)["level"]);
		Tap(site);
		Assert.True(WindowManager.instance.GetWindow(WindowUtility.productionWindow).isWindowOpened);
	}

	[Fact]
	public void FieldWithTooFewCoinsForTheSeedIsNotPlanted()
	{
		Host.GameHost host = Boot();
		FieldTile field = (FieldTile)UnitPool.Instance.GetUnit(2);
		Stock.instance.Take(Stock.COINS, Stock.instance.GetMaterialCount(Stock.COINS) - 4);

		// Wheat costs 5 coins; with 4 the hand over the field plants nothing and takes nothing.
		Tap(field);
		PlantItem wheatCard = WindowManager.instance.GetWindow<ProductFieldWindow>(WindowUtility.productFieldWindow).plantItems.Single(i => i.sid == 210);
		host.Run(1, null);
		Message(wheatCard, "OnPress", true);
		Message(wheatCard, "OnDragStart");
		Message(Object.FindObjectOfType<HandTrigger>(), "OnTriggerEnter", field.GetComponent<Collider>());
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

		Tap(tree);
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
		Tap(bakery);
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
		Stock.instance.Take(501, Stock.instance.GetMaterialCount(501) - 1);
		int gems = Stock.instance.GetMaterialCount(Stock.GEMS);

		// One wood of two: the build button does nothing.
		Tap(site);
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

	/// <summary>Lets game time pass, a second a frame.</summary>
	static void Pass(Host.GameHost host, int seconds)
	{
		float frame = EngineLoop.FrameTime;
		EngineLoop.FrameTime = 1f;
		host.Run(seconds, null);
		EngineLoop.FrameTime = frame;
	}

	/// <summary>A short tap on a unit: what RaycastThrow and Replace do for a press under 0.2 s on it.</summary>
	static void Tap(Unit unit)
	{
		RaycastThrow.Instance.canEnter = true;
		RaycastThrow.Instance.pickedUnit = unit.gameObject;
		unit.Clicked();
	}

	/// <summary>Boots into island 143 and waits until its units have started (the touch blocker is gone).</summary>
	static Host.GameHost Boot()
	{
		ForgetDestroyedHandlers();
		// The workers' registry lives for the run and empties itself when a scene unloads; a clean engine
		// forgets that subscription, so the registry starts afresh here.
		typeof(Personages.WorkersController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host.GameHost host = IslandBoot.Boot();
		CompleteScene();
		Assert.True(host.Run(300, () => UnitsManager.instance.isAllUnitsLoaded && WindowManager.instance.IsQueueEmpty()));
		return host;
	}

	/// <summary>Parts of the island scene that the start's scene (host/GameHost.cs) does not hold yet and these
	/// jobs reach: the sprite, particle and prefab lists of the scene's managers, the hands' parts, the resource
	/// bubble, the colliders of tappable bubbles.</summary>
	static void CompleteScene()
	{
		// The scene's sprite lists hold an icon for every stock item (blank art here).
		foreach (GameDataModel.StorageData item in GameData.GetModel<GameDataModel.StorageDataModel>()._storageCommonData)
			if (!SpriteManager.instance.materials.ContainsKey(item.Preview))
				SpriteManager.instance.materials.Add(item.Preview, new Sprite { name = item.Preview });
		// The hand's icon fades in; its count is a text mesh drawn with an outline.
		Hand hand = Hand.instance;
		SpriteRenderer icon = (SpriteRenderer)Field(hand, "_itemSprite");
		if (icon.GetComponent<TweenAlpha>() == null)
			icon.gameObject.AddComponent<TweenAlpha>();
		TextMesh count = (TextMesh)Field(hand, "_textMesh");
		if (count.GetComponent<FontOutline>() == null)
			count.gameObject.AddComponent<FontOutline>();
		// The scene's particle manager holds an effect prefab for every particle type.
		var particles = (System.Collections.Generic.List<GameObject>)Field(ParticleManager.instance, "particlesPrefabs");
		if (particles.Count == 0)
		{
			GameObject holder = new GameObject("Particles");
			holder.SetActive(false);
			foreach (ParticleType type in Enum.GetValues(typeof(ParticleType)))
			{
				GameObject effect = new GameObject(type.ToString());
				effect.transform.SetParent(holder.transform, false);
				effect.AddComponent<ParticleSystem>();
				effect.AddComponent<MeshRenderer>(); // drawn by its particle renderer
				particles.Add(effect);
			}
		}
		// The bubble over a resource being cleared: its icon and count (Resource finds it by name).
		if (GameObject.Find("ResourceHand") == null)
		{
			GameObject bubble = new GameObject("ResourceHand");
			bubble.SetActive(false);
			bubble.AddComponent<SpriteRenderer>();
			ResourceHand resourceHand = bubble.AddComponent<ResourceHand>();
			resourceHand.spriteShadow = new GameObject("spriteShadow").AddComponent<SpriteRenderer>();
			resourceHand.background = new GameObject("background").AddComponent<SpriteRenderer>();
			resourceHand.text = new GameObject("text").AddComponent<TextMesh>();
			resourceHand.textShadow = new GameObject("textShadow").AddComponent<TextMesh>();
			foreach (Component part in new Component[] { resourceHand.spriteShadow, resourceHand.background, resourceHand.text, resourceHand.textShadow })
				part.transform.SetParent(bubble.transform, false);
			bubble.SetActive(true);
		}
		// What a taken product flies off as.
		if (PrefabsManager.instance.buyedItem == null)
		{
			GameObject holder = new GameObject("FarmPrefabs");
			holder.SetActive(false);
			GameObject flying = new GameObject("BuyedItem");
			flying.transform.SetParent(holder.transform, false);
			flying.AddComponent<UI2DSprite>();
			flying.AddComponent<CollectedItem>().shine = new GameObject("shine");
			flying.GetComponent<CollectedItem>().shine.transform.SetParent(flying.transform, false);
			PrefabsManager.instance.buyedItem = flying;
		}
		// Rewards drop as the resource-bonus prefab.
		if (TreasuresManager.instance.bonusItem == null)
			TreasuresManager.instance.bonusItem = PrefabsManager.instance.bonusItemResource;
		// The feed bubble and the finished-construction sign are tappable: their prefabs have colliders.
		foreach (GameObject bubble in new[] { PrefabsManager.instance.feedSample, PrefabsManager.instance.constructConfirm }.Concat(UnitPool.Instance.Units.Values
			.SelectMany(u => u.GetComponentsInChildren<FeedSample>(true)).Select(f => f.gameObject)))
			if (bubble.GetComponent<Collider>() == null)
				bubble.AddComponent<BoxCollider>();
	}

	/// <summary>The game's static events outlive a scene, and a clean engine does not empty them. A hand made
	/// twice (tap, then double tap) stays subscribed to the first-window event after it is gone, and the next boot
	/// in this process would call it. Handlers of destroyed objects are dropped, as a fresh start begins without them.</summary>
	static void ForgetDestroyedHandlers()
	{
		EngineLoop.Reset();
		foreach (Type type in typeof(Unit).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Delegate handlers = typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly ? (Delegate)f.GetValue(null) : null;
				if (handlers == null)
					continue;
				foreach (Delegate handler in handlers.GetInvocationList())
					if (handler.Target is Object target && target == null)
						handlers = Delegate.Remove(handlers, handler);
				f.SetValue(null, handlers);
			}
	}

	/// <summary>The unit as the game saves it (SaveManager.SaveGame writes the island's units to prefs "143").</summary>
	static JObject SavedUnit(int id)
	{
		Assert.True(SaveManager.instance.SaveGame());
		return (JObject)JObject.Parse(PlayerPrefs.GetString("143"))["143"]["units"]["143"][id.ToString()];
	}

	static object Field(object owner, string name)
	{
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return f.GetValue(owner);
		}
		throw new MissingFieldException(owner.GetType().Name, name);
	}

	/// <summary>Calls a script message by name, as the engine (physics, NGUI's UICamera) sends it.</summary>
	static void Message(Component target, string name, params object[] args)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (m != null)
			{
				m.Invoke(target, args);
				return;
			}
		}
		throw new MissingMethodException(target.GetType().Name, name);
	}
}
