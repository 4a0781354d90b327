/*
 * Keeps a private grid sized to an object for moving things inside that object's footprint, with
 * an A* searcher built over a copy of the grid's wall flags. CreateGrid must run first;
 * CreateRandomPositionsOnGrid then picks target cells along the last row and last column.
 * CreateLocalPath alternates between paths from the local origin out to the next target and paths
 * back to the origin, marking or releasing cells as it goes. Paths are searched in local
 * coordinates and returned shifted by the stored start position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using SettlersEngine;
using UnityEngine;
using Logger = CustomLogger.DebugLogger;

[RequireComponent(typeof(Unit))]
public class LocalGrid : MonoBehaviour
{
    public bool IsInitialized { get; private set; }

    private SpatialAStar<MyPathNode, object> aStar;

    /// <summary>
    /// Offset of the local grid in the outer grid: subtracted from incoming start positions and
    /// added to every returned path node.
    /// </summary>
    private Vector2 positionInGrid;

    private GridNode[,] _grid;

    /// <summary>
    /// Cells on the last x column or the last y row, collected while the path grid is built.
    /// </summary>
    private List<Vector2> _bottomBorders;

    /// <summary>
    /// Targets handed out by GetRandomPoint, farthest from the local origin first.
    /// </summary>
    private List<Vector2> _randomPositions;

    private const int XDimension = 0;

    private const int YDimension = 1;

    public void CreateGrid(Vector2 objectSize, Vector2 startPosition)
    {
        _grid = CreateNewGrid(objectSize);
        aStar = new SpatialAStar<MyPathNode, object>(CreatePathGrid());
        positionInGrid = startPosition;
        IsInitialized = true;
    }

    public LinkedList<MyPathNode> CreateLocalPath(Vector2 startPositionInGrid, bool needOccupy)
    {
        if (!IsInitialized)
        {
            Logger.Error(this, "LocalGrid is not initialized yet!");
            return new LinkedList<MyPathNode>();
        }
        // A start exactly on the local origin sends the path to the next random target; any other
        // start sends it back to the origin. The comparison is exact, so a fractional offset
        // counts as away from the origin.
        var startPosition = ConvertToLocalPosition(startPositionInGrid, positionInGrid);
        var goalPosition = startPosition.Equals(Vector2.zero) ? GetRandomPoint() : Vector2.zero;

        // A null search result is passed on as null, unlike the empty list returned when the grid
        // is not initialized.
        var localPath = aStar.Search(startPosition, goalPosition, null);
        
        if (localPath == null)
        {
            return null;
        }

        // When occupying, the destination cell becomes a wall; otherwise the starting cell is
        // released.
        SetWall(needOccupy ? localPath.Last() : localPath.First(), needOccupy);
        var worldPath = ConvertToWorldPath(localPath, positionInGrid);

        return worldPath;
    }

    public void CreateRandomPositionsOnGrid(int positionsCount)
    {
        if (!IsInitialized)
        {
            Logger.Error(this, "LocalGrid is not initialized yet!");
            return;
        }

        var result = new List<Vector2>();

        // Splits the border cells into those on the last column and the rest, which lie on the
        // last row; the corner cell goes to the column group. An odd count gives the extra point
        // to the row group, so 5 yields 3 and 2.
        var bottomRightBorder =
            _bottomBorders.Where(position => position.x.Equals(_grid.GetLength(XDimension) - 1)).ToList();
        var topLeftBorders = _bottomBorders.Except(bottomRightBorder).ToList();

        var topLeftPointsCount = positionsCount/2 + positionsCount%2;
        var topLeftRandomPoints = GetRandomPoints(topLeftBorders, topLeftPointsCount);
        result.AddRange(topLeftRandomPoints);

        var bottomRightPointsCount = positionsCount/2;
        var bottomRightRandomPoints = GetRandomPoints(bottomRightBorder, bottomRightPointsCount);

        result.AddRange(bottomRightRandomPoints);
        _randomPositions = GetSortedList(result);
    }

    private Vector2 GetRandomPoint()
    {
        // Throws when no targets are left, so CreateRandomPositionsOnGrid must have produced a
        // point for every outward path.
        var position = _randomPositions.First();
        _randomPositions.Remove(position);
        return position;
    }

    private void SetWall(MyPathNode node, bool isWall)
    {
        // Only upper bounds are checked; out-of-range nodes are ignored.
        if (_grid.GetLength(XDimension) <= node.X || _grid.GetLength(YDimension) <= node.Y) return;
        _grid[node.X, node.Y].IsWall = isWall;
    }

    private MyPathNode[,] CreatePathGrid()
    {
        var xDimension = _grid.GetLength(XDimension);
        var yDimension = _grid.GetLength(YDimension);

        var pathGrid = new MyPathNode[xDimension, yDimension];

        _bottomBorders = new List<Vector2>();

        for (var x = 0; x < xDimension; x++)
        {
            for (var y = 0; y < yDimension; y++)
            {
                bool isWall = _grid[x, y].IsWall;
                pathGrid[x, y] = new MyPathNode {IsWall = isWall, X = x, Y = y};

                if (x == xDimension - 1 || y == yDimension - 1)
                {
                    _bottomBorders.Add(new Vector2(x, y));
                }
            }
        }

        return pathGrid;
    }

    /// <summary>
    /// Selection sort by distance from the local origin, largest first: each pass finds the current
    /// maximum and removes the first pair holding it. Example: (3,0), (1,1), (0,4) come out as
    /// (0,4), (3,0), (1,1); equal distances keep their input order.
    /// </summary>
    private static List<Vector2> GetSortedList(ICollection<Vector2> nonSortedResult)
    {
        var result = new List<Vector2>();
        var resultWithDistances = nonSortedResult.Select(point => new KeyValuePair<float, Vector2>
            (Vector2.Distance(Vector2.zero, point), point)).ToList();

        for (var index = 0; index < nonSortedResult.Count; index++)
        {
            var maxDistance = resultWithDistances.Aggregate(0f, (current, point) => Mathf.Max(current, point.Key));
            var farthestPair = resultWithDistances.First(pair => pair.Key.Equals(maxDistance));
            result.Add(farthestPair.Value);
            resultWithDistances.Remove(farthestPair);
        }

        return result;
    }

    /// <summary>
    /// Draws without replacement by removing each chosen point from the caller's list; once a
    /// single point is left it stays, so further draws repeat it. An empty list makes the indexer
    /// throw.
    /// </summary>
    private static IEnumerable<Vector2> GetRandomPoints(IList<Vector2> borderPoints, int pointsCount)
    {
        var randomPoints = new List<Vector2>();

        for (var lengthIndex = 0; lengthIndex < pointsCount; lengthIndex++)
        {
            var index = UnityEngine.Random.Range(0, borderPoints.Count);
            var position = borderPoints[index];
            randomPoints.Add(position);

            if (borderPoints.Count > 1)
            {
                borderPoints.RemoveAt(index);
            }
        }

        return randomPoints;
    }


    private static GridNode[,] CreateNewGrid(Vector2 objectSize)
    {
        // Sizes are truncated to integers; cells on any outer edge get false as the second
        // constructor argument and interior cells true.
        var grid = new GridNode[(int) objectSize.x, (int) objectSize.y];

        for (var x = 0; x < (int) objectSize.x; x++)
        {
            for (var y = 0; y < (int) objectSize.y; y++)
            {
                var isAccess = x != 0 && x != (int) objectSize.x - 1 && y != 0 && y != (int) objectSize.y - 1;
                grid[x, y] = new GridNode(0, isAccess);
            }
        }

        return grid;
    }

    private static LinkedList<MyPathNode> ConvertToWorldPath(IEnumerable<MyPathNode> localPath, Vector2 startPosition)
    {
        LinkedList<MyPathNode> worldPath = new LinkedList<MyPathNode>();

        foreach (var node in localPath)
        {
            // Local indices are shifted by the truncated start position, so a start of (10.6, 4.2)
            // shifts by (10, 4).
            var xPos = node.X + (int) startPosition.x;
            var yPos = node.Y + (int) startPosition.y;
            worldPath.AddLast(new MyPathNode(xPos, yPos));
        }

        return worldPath;
    }

    private static Vector2 ConvertToLocalPosition(Vector2 globalPosition, Vector2 startPosition)
    {
        return globalPosition - startPosition;
    }

    /// <summary>
    /// After Clear, CreateGrid must be called again before any path or random-position call.
    /// </summary>
    public void Clear()
    {
        aStar = null;
        _grid = null;
        IsInitialized = false;
    }
}
