using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player's finger on the island, from the program's start: the pointer is pressed, moved and lifted
/// through the engine's Input, and what it meets is found by the game's own raycasts (RaycastThrow, Replace,
/// CameraMoveToUnitComponent) against the scene's colliders.</summary>
public class InputAndPhysicsTests
{
	/// <summary>The start, then a drag that brings the island's middle to the screen's centre (the view starts beside it).</summary>
	static GameHost Boot()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		Island ground = Island.CurrentIsland;
		Vector3 island = ground.transform.TransformPoint(Island.ConvertToUnityDimention(new Vector2(ground.cells / 2, ground.rows / 2)));
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		DragToCentre(host, island);
		Assert.InRange(Camera.main.WorldToScreenPoint(island).x, centre.x - 1f, centre.x + 1f);
		return host;
	}

	[Fact]
	public void ALongPressLiftsAPlacedAnimal_ItFollowsTheFinger_TheConfirmPlacesItThere()
	{
		GameHost host = Boot();
		Animal hen = UnitPool.Instance.Units.Values.OfType<Animal>().Single();
		int id = hen.unitData.id;
		Replace replace = hen.GetComponent<Replace>();
		Vector2 from = replace.positionInGrid;

		Input.PressPointer(OnScreen(hen.transform.position));
		host.Run(30, null);
		Assert.True(replace.IsUp, "the long press did not lift the hen");
		Assert.Same(hen.gameObject, RaycastThrow.Instance.activeUnitForReplace);

		Vector3 free = Island.CurrentIsland.transform.TransformPoint(Island.ConvertToUnityDimention(new Vector2(12, 12)));
		Input.MovePointer(OnScreen(free));
		host.Run(5, null);
		Input.ReleasePointer();
		host.Run(5, null);
		Assert.NotEqual(from, replace.positionInGrid);
		Assert.True(replace.canPlace);
		ConfirmReplacePanel.Instance.confirm.MouseUp();
		host.Run(5, null);

		JObject saved = (JObject)SavedUnits()[id.ToString()];
		Assert.Equal((replace.positionInGrid.x, replace.positionInGrid.y), ((float)saved["x"], (float)saved["z"]));
		Assert.NotEqual((from.x, from.y), ((float)saved["x"], (float)saved["z"]));
	}

	[Fact]
	public void ATapOnABuildingInAClosedZoneOpensTheZonesWindow()
	{
		GameHost host = Boot();
		Building closed = UnitPool.Instance.Units.Values.OfType<Building>().Single(b => b.GetComponent<Replace>().isBlocked);
		Tap(host, closed);
		host.Run(5, null);
		OpenWindow<TerritoryBlockWindowController>(WindowUtility.territoryBlockWindow);
	}

	[Fact]
	public void ATapOnTheCreationSphereFliesTheCameraToItAndOpensItsWindow()
	{
		GameHost host = Boot();
		CreationalSphere sphere = UnitPool.Instance.Units.Values.OfType<CreationalSphere>().Single();
		Vector3 camera = Camera.main.transform.position;
		Tap(host, sphere);
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.createAnimalWindow));
		host.Run(30, null);
		Assert.NotEqual(camera, Camera.main.transform.position);
		OpenWindow<CreateAnimalWindowController>(WindowUtility.createAnimalWindow);
	}
}
