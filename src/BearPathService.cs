/*
 * Finds free tiles around a grid position and builds A* paths for bear units.
 * FindNearestFreeGridNodes does the shared work: it scans the square ring of tiles at a given
 * distance and keeps those that are empty or hold only TileDecor. The public finders widen that
 * ring one step at a time and return a random hit. The two path methods pass ring tiles or a
 * target to SpatialAStar.Search. The single instance keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SettlersEngine;


public class BearPathService
{
    /// <summary>
    /// Created on the first read of Instance and reused after that.
    /// </summary>
    private static BearPathService _instance;
    /// <summary>
    /// Upper bound on A* attempts in GetPathToTargetZone: the first target plus one substitute.
    /// </summary>
    private const int maxSearchCount = 2;

    private BearPathService()
    {
    }

    public static BearPathService Instance
    {
        get { return _instance ?? (_instance = new BearPathService()); }
    }

    /// <summary>
    /// Grows the ring distance from 1 until some ring yields a free tile, then returns one of those
    /// tiles at random. Widening continues until a tile is found, so the grid must contain a free
    /// tile somewhere.
    /// </summary>
    public Vector2 FindNearestFreeGridNode(Vector2Int position, GridNode[,] grid)
    {
        int delta = 1;
        List<Vector2> nodes;
        do
        {
            nodes = FindNearestFreeGridNodes(position, grid, delta);
            delta++;
        }
        while (nodes.Count == 0);
        return nodes[UnityEngine.Random.Range(0, nodes.Count)];
    }

    public Vector2 FindNearestVisibleNode(Vector2Int position, GridNode[,] grid, List<Vector2> closedZone)
    { 
        // The grid is treated as square: a 100-tile array gives a side of 10.
        int gridSideSize = (int)Mathf.Sqrt(grid.Length);
        int delta = 1;
        List<Vector2> nodes; 
            do
            {
                // Same ring search, skipping tiles in closedZone; returns position if none
                // qualify.
                nodes = FindNearestFreeGridNodes(position, grid, delta).Where(n => !closedZone.Contains(n)).ToList();
                delta++;
            }
            while (nodes.Count == 0 && !(position.x - delta < 0 && position.y - delta < 0 && position.x + delta >= gridSideSize && position.y + delta >= gridSideSize));
        // No ring inside the grid had a free tile outside closedZone, so the start position itself
        // is returned as a Vector2.
        if (nodes.Count == 0) return position;
        return nodes[UnityEngine.Random.Range(0, nodes.Count)];
    }

    /// <summary>
    /// Checks the four edges of the square ring at Chebyshev distance border around position and
    /// skips indices outside the grid. Each edge loop includes its end tiles, so two edges reach
    /// each free corner. A corner can therefore appear twice in the result and gets double weight
    /// in the random picks.
    /// </summary>
    private List<Vector2> FindNearestFreeGridNodes(Vector2Int position, GridNode[,] grid, int border)
    {
        //div map on number of cells on each side
        int gridSideSize = (int)Mathf.Sqrt(grid.Length); 

        List<Vector2> nodes = new List<Vector2>();
        //up side
        for (int x = position.x - border; x <= position.x + border; ++x)
        {
            if(x < 0 || position.y - border < 0 || x >= gridSideSize || position.y - border >= gridSideSize) continue; //gap!

            var node = grid[x, position.y - border];
            if (IsAvailiableToPlace(node))
                nodes.Add(new Vector2(x, position.y - border));
        }
        //right side
        for (int y = position.y - border; y <= position.y + border; ++y)
        {
            if (y < 0 || position.x + border < 0|| y >= gridSideSize  || position.x + border >= gridSideSize) continue; //gap!

            var node = grid[position.x + border, y];
            if (IsAvailiableToPlace(node))
                nodes.Add(new Vector2(position.x + border, y));
        }
        //down side
        for (int y = position.y - border; y <= position.y + border; ++y)
        {
            if (y < 0 || position.x - border < 0 || y >= gridSideSize || position.x - border >= gridSideSize) continue; //gap!

            var node = grid[position.x - border, y];
            if (IsAvailiableToPlace(node))
                nodes.Add(new Vector2(position.x - border, y));
        }
        //left side
        for (int x = position.x - border; x <= position.x + border; ++x)
        {
            if (x < 0 || position.y + border < 0 || x >= gridSideSize || position.y + border >= gridSideSize) continue; //gap!

            var node = grid[x, position.y + border];
            if (IsAvailiableToPlace(node))
                nodes.Add(new Vector2(x, position.y + border));
        }
        return nodes;
    }

    /// <summary>
    /// A tile counts as free when it holds no objects or only TileDecor objects; any other object
    /// makes it unavailable.
    /// </summary>
    private bool IsAvailiableToPlace(GridNode node)
    {
        if (node.obj == null || node.obj.Count == 0) return true;
        bool res = true;
        foreach (var i in node.obj)
            if (!(i is TileDecor))
                res = false;
        return res;
    }

    /// <summary>
    /// Tries radii from minRadius to maxRadius inclusive and, within each radius, the ring tiles in
    /// scan order. Returns the first A* path with at least minPathLength nodes, or null if none
    /// qualifies. The choice follows scan order rather than a random draw.
    /// </summary>
    public LinkedList<MyPathNode> GetPathToRandomPoint(Vector2 unitPosition, SpatialAStar<MyPathNode, object> astar, GridNode[,] grid, int minPathLength, int minRadius, int
        maxRadius)
    {   
            for(int radius = minRadius; radius <= maxRadius; radius++)
            {
                List<Vector2> nodes = FindFreeNodes(unitPosition, grid, radius);
                foreach (var node in nodes)
                {
                    var path = astar.Search(unitPosition, node, null);
                    if (path != null && path.Count >= minPathLength)
                        return path;
                }
            }
        return null;
    }

    private List<Vector2> FindFreeNodes(Vector2 position, GridNode[,] grid, int border)
    {
        // The int cast truncates float coordinates, so (3.7, 2.2) starts the scan at (3, 2).
        Vector2Int startFindingPoint = new Vector2Int((int)position.x, (int)position.y);
        var nodes = FindNearestFreeGridNodes(startFindingPoint, grid, border);
        return nodes;
    }

    /// <summary>
    /// Searches to targetZone. After a failed search, the target moves to a random free tile next
    /// to it and the search repeats, up to maxSearchCount attempts in total. Returns null if every
    /// attempt fails.
    /// </summary>
    public LinkedList<MyPathNode> GetPathToTargetZone(Vector2 startPosition, Vector2 targetZone, SpatialAStar<MyPathNode, object> astar, GridNode[,] grid)
    {
        LinkedList<MyPathNode> path = null;
        int counter = 0;
        do
        {
            path =  astar.Search(startPosition, targetZone, null);
            targetZone = FindNearestFreeGridNode(new Vector2Int((int)targetZone.x, (int)targetZone.y), grid);
            counter++;
        }
        while (path == null && counter < maxSearchCount);
        return path;
    }
}
