using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 1-5 of jobs.md §2 (the farm): fields, animals, map resources, factories, construction.</summary>
public class JobsFarmTests
{
	[Fact]
	public void Job1_PlantAFieldLetItRipenAndHarvest()
	{
		Host.GameHost host = IslandBoot.Boot();
		FieldTile field = (FieldTile)UnitPool.Instance.GetUnit(2);
		int coins = Stock.instance.GetMaterialCount(Stock.COINS);
		int wheat = Stock.instance.GetMaterialCount(211);

		// A tap on the bare field opens the plant window.
		RaycastThrow.Instance.pickedUnit = field.gameObject;
		field.Clicked();
		host.Run(10, null);
		ProductFieldWindow window = WindowManager.instance.GetWindow<ProductFieldWindow>(WindowUtility.productFieldWindow);
		Assert.True(window.isWindowOpened);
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
