// Stand-in for the SettlersEngine generic A* path search (namespace SettlersEngine):
// SpatialAStar<TPathNode, TUserContext> and IPathNode<TUserContext>.
// A real A* search over the grid of nodes it is given: a node is entered when it says it is
// walkable; moves go to the 8 neighbouring cells (diagonals cost sqrt 2 and may not cut the corner
// of a cell that is not walkable). The path runs from the start node to the goal node, both
// included; null when there is none. The start cell may itself be blocked (the walker stands on it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SettlersEngine
{
	public interface IPathNode<TUserContext>
	{
		bool IsWalkable(TUserContext inContext);
	}

	public class SpatialAStar<TPathNode, TUserContext> where TPathNode : IPathNode<TUserContext>
	{
		private static readonly int[] StepX = { 1, -1, 0, 0, 1, 1, -1, -1 };
		private static readonly int[] StepY = { 0, 0, 1, -1, 1, -1, 1, -1 };
		private static readonly double Diagonal = Math.Sqrt(2.0);

		private readonly TPathNode[,] grid;
		private readonly int width;
		private readonly int height;

		public SpatialAStar(TPathNode[,] inGrid)
		{
			grid = inGrid;
			width = inGrid.GetLength(0);
			height = inGrid.GetLength(1);
		}

		public LinkedList<TPathNode> Search(Vector2 inStartNode, Vector2 inEndNode, TUserContext inUserContext)
		{
			int startX = (int)inStartNode.x;
			int startY = (int)inStartNode.y;
			int endX = (int)inEndNode.x;
			int endY = (int)inEndNode.y;

			if (!Inside(startX, startY) || !Inside(endX, endY))
				return null;
			if (grid[startX, startY] == null || !Walkable(endX, endY, inUserContext))
				return null;

			int count = width * height;
			int start = startX * height + startY;
			int goal = endX * height + endY;

			double[] cost = new double[count];
			int[] cameFrom = new int[count];
			bool[] closed = new bool[count];
			for (int i = 0; i < count; i++)
			{
				cost[i] = double.PositiveInfinity;
				cameFrom[i] = -1;
			}

			PriorityQueue<int, (double, double)> open = new PriorityQueue<int, (double, double)>();
			cost[start] = 0;
			open.Enqueue(start, (Estimate(startX, startY, endX, endY), 0));

			while (open.Count > 0)
			{
				int current = open.Dequeue();
				if (closed[current])
					continue;
				if (current == goal)
					return BuildPath(cameFrom, goal);
				closed[current] = true;

				int x = current / height;
				int y = current % height;
				for (int direction = 0; direction < StepX.Length; direction++)
				{
					int nextX = x + StepX[direction];
					int nextY = y + StepY[direction];
					if (!Inside(nextX, nextY) || !Walkable(nextX, nextY, inUserContext))
						continue;
					bool diagonal = StepX[direction] != 0 && StepY[direction] != 0;
					if (diagonal && (!Walkable(nextX, y, inUserContext) || !Walkable(x, nextY, inUserContext)))
						continue;

					int next = nextX * height + nextY;
					if (closed[next])
						continue;
					double nextCost = cost[current] + (diagonal ? Diagonal : 1.0);
					if (nextCost >= cost[next])
						continue;
					cost[next] = nextCost;
					cameFrom[next] = current;
					double estimate = Estimate(nextX, nextY, endX, endY);
					open.Enqueue(next, (nextCost + estimate, estimate));
				}
			}
			return null;
		}

		private bool Inside(int x, int y)
		{
			return x >= 0 && y >= 0 && x < width && y < height;
		}

		private bool Walkable(int x, int y, TUserContext context)
		{
			TPathNode node = grid[x, y];
			return node != null && node.IsWalkable(context);
		}

		/// <summary>
		/// Octile distance: the exact cost of the way when nothing is in it.
		/// </summary>
		private static double Estimate(int x, int y, int endX, int endY)
		{
			int dx = Math.Abs(endX - x);
			int dy = Math.Abs(endY - y);
			return Math.Max(dx, dy) + (Diagonal - 1.0) * Math.Min(dx, dy);
		}

		private LinkedList<TPathNode> BuildPath(int[] cameFrom, int goal)
		{
			LinkedList<TPathNode> path = new LinkedList<TPathNode>();
			for (int index = goal; index != -1; index = cameFrom[index])
				path.AddFirst(grid[index / height, index % height]);
			return path;
		}
	}
}
