using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// SDK stand-ins under the game's own callers.
public class SdkTests : CleanEngineTest
{
	[Fact]
	public void IslandPathSearchGoesRoundAWallAndFindsNoneOnceTheGapIsClosed()
	{
		// A 7 x 7 island split by a wall at x = 3, with one gap at the top (y = 6).
		GameObject go = new GameObject("island");
		go.SetActive(false);
		Island island = go.AddComponent<Island>();
		island.cells = 7;
		island.rows = 7;
		island.grid = new GridNode[7, 7];
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
				island.grid[x, y] = new GridNode(0, x == 3 && y < 6);
		island.UpdatePathGrid();

		LinkedList<MyPathNode> path = BearPathService.Instance.GetPathToTargetZone(new Vector2(0, 0), new Vector2(6, 0), island.aStar, island.grid);

		Assert.NotNull(path);
		Assert.Equal((0, 0), (path.First.Value.X, path.First.Value.Y));
		Assert.Equal((6, 0), (path.Last.Value.X, path.Last.Value.Y));
		Assert.Contains(path, node => node.X == 3 && node.Y == 6);
		Assert.DoesNotContain(path, node => island.grid[node.X, node.Y].IsWall);
		MyPathNode[] steps = path.ToArray();
		for (int i = 1; i < steps.Length; i++)
			Assert.Equal(1, Math.Max(Math.Abs(steps[i].X - steps[i - 1].X), Math.Abs(steps[i].Y - steps[i - 1].Y)));

		// The search works on the copy UpdatePathGrid takes: closing the gap counts only after another call.
		island.grid[3, 6].IsWall = true;
		Assert.NotNull(BearPathService.Instance.GetPathToTargetZone(new Vector2(0, 0), new Vector2(6, 0), island.aStar, island.grid));
		island.UpdatePathGrid();
		Assert.Null(BearPathService.Instance.GetPathToTargetZone(new Vector2(0, 0), new Vector2(6, 0), island.aStar, island.grid));
	}

	[Fact]
	public void ABearsSpawnSearchEndsAtItsStartWhenEveryFreeTileIsInTheHutsClosedZone()
	{
		// A free 3 x 3 grid that the hut's closed zone covers whole: the ring search runs out of grid and gives the start back.
		GridNode[,] grid = new GridNode[3, 3];
		List<Vector2> closedZone = new List<Vector2>();
		for (int x = 0; x < 3; x++)
			for (int y = 0; y < 3; y++)
			{
				grid[x, y] = new GridNode(0, false);
				closedZone.Add(new Vector2(x, y));
			}

		var search = System.Threading.Tasks.Task.Run(() => BearPathService.Instance.FindNearestVisibleNode(new Vector2Int(1, 1), grid, closedZone));

		Assert.True(search.Wait(TimeSpan.FromSeconds(10)), "the search did not end");
		Assert.Equal((1f, 1f), (search.Result.x, search.Result.y));
	}
}
