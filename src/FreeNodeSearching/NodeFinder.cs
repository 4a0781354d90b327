/*
 * Searches a two-dimensional grid of GridNode cells for the nearest cell that is not a wall,
 * starting from a given position. FindFreeNode first rejects a null or empty grid and a start
 * outside it, then widens a square ring around the start one step at a time. For each ring it
 * probes the four straight-line cells, then the cells between them in order of growing sideways
 * offset, and the four corners last. The first in-bounds non-wall cell it probes comes back as a
 * NodeResult holding the node and its indices; if no ring yields one the result is NotFound.
 */
using UnityEngine;

namespace FreeNodeSearching
{
    public static class NodeFinder
    {
        /// <summary>
        /// Index arguments for Array.GetLength: dimension 0 is treated as x and dimension 1 as y
        /// throughout.
        /// </summary>
        private const int XDimension = 0;

        private const int YDimension = 1;

        /// <summary>
        /// The start position is truncated to whole indices, so (2.7, 3.9) searches from cell (2,
        /// 3). Ring r holds every cell whose larger axis offset equals r, so ring 0 is the start
        /// cell alone, and a free start cell is always the answer.
        /// </summary>
        public static NodeResult FindFreeNode(GridNode[,] grid, Vector2 startPosition)
        {
            var startPositionInGrid = new Vector2Int(startPosition);
            
            if (IsGridError(grid, startPositionInGrid))
            {
                return new NodeResult(SearchResult.GridError);
            }

            // Example for a 10 by 6 grid and start (2, 1): the per-axis extents are max(2, 8) = 8
            // and max(1, 5) = 5, the distance to start + (8, 5) is about 9.43, so rings 0 through
            // 10 are searched. This bound is at least the larger extent, so the last ring reaches
            // every grid edge; probes that fall outside the grid are skipped.
            var maxFreeRadius = GetMaximumRadius(grid, startPositionInGrid);
            var freeRadius = Mathf.CeilToInt(Vector2.Distance(startPosition, startPosition + maxFreeRadius));

            for (var radius = 0; radius <= freeRadius; ++radius)
            {
                // At radius 0 all four cross probes hit the start cell itself.
                var result = SearchInCrossNodes(grid, startPositionInGrid, radius);
                
                if (result != null)
                {
                    return result;
                }

                // Offsets (±arcStep, ±radius) and (±radius, ±arcStep) fill the ring sides between
                // the straight and corner cells; arcStep 0 repeats the cross cells.
                for (var arcStep = 0; arcStep < radius; ++arcStep)
                {
                    result = SearchInNextNearNodes(grid, startPositionInGrid, radius, arcStep);
                    
                    if (result != null)
                    {
                        return result;
                    }
                }

                // Corners come last within a ring because they lie farthest from the start, at
                // radius times the square root of two.
                result = SearchInDiagonalNodes(grid, startPositionInGrid, radius);
                
                if (result != null)
                {
                    return result;
                }
            }

            return new NodeResult(SearchResult.NotFound);
        }

        #region private metods

        /// <summary>
        /// Probes +y, +x, -y, -x at the given radius and returns the first free cell, or null when
        /// all four are walls or off the grid.
        /// </summary>
        private static NodeResult SearchInCrossNodes(GridNode[,] grid, Vector2Int startPosition, int radius)
        {
            var x = startPosition.x;
            var y = startPosition.y + radius;
            var result = TryGetFreeNode(grid, x, y);

            if (result != null)
            {
                return result;
            }
          
            x = startPosition.x + radius;
            y = startPosition.y;
            result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }
            
            x = startPosition.x;
            y = startPosition.y - radius;
            result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }
            
            x = startPosition.x - radius;
            y = startPosition.y;
            result = TryGetFreeNode(grid, x, y);
            
            return result;
        }

        /// <summary>
        /// Probes the eight cells one arcStep off the axes on ring radiusOffset, going around from
        /// the +y side through +x, -y and -x, and returns the first free one or null.
        /// </summary>
        private static NodeResult SearchInNextNearNodes(GridNode[,] grid, Vector2Int startPosition, int radiusOffset,
            int arcStep)
        {
            var x = startPosition.x - arcStep;
            var y = startPosition.y + radiusOffset;
            var result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }

            x = startPosition.x + arcStep;
            y = startPosition.y + radiusOffset;
            result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }

            x = startPosition.x + radiusOffset;
            y = startPosition.y + arcStep;
            result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }

            x = startPosition.x + radiusOffset;
            y = startPosition.y - arcStep;
            result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }

            x = startPosition.x + arcStep;
            y = startPosition.y - radiusOffset;
            result = TryGetFreeNode(grid, x, y);
            if (result != null)
            {
                return result;
            }

            x = startPosition.x - arcStep;
            y = startPosition.y - radiusOffset;
            result = TryGetFreeNode(grid, x, y);
            if (result != null)
            {
                return result;
            }
            x = startPosition.x - radiusOffset;
            y = startPosition.y - arcStep;
            result = TryGetFreeNode(grid, x, y);
            if (result != null)
            {
                return result;
            }

            x = startPosition.x - radiusOffset;
            y = startPosition.y + arcStep;
            result = TryGetFreeNode(grid, x, y);
            
            return result;
        }

        /// <summary>
        /// Probes the ring corners in the order (-,+), (+,+), (+,-), (-,-); null when none is free.
        /// </summary>
        private static NodeResult SearchInDiagonalNodes(GridNode[,] grid, Vector2Int startPosition, int radius)
        {
            var x = startPosition.x - radius;
            var y = startPosition.y + radius;
            var result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }

            x = startPosition.x + radius;
            y = startPosition.y + radius;
            result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }

            x = startPosition.x + radius;
            y = startPosition.y - radius;
            result = TryGetFreeNode(grid, x, y);
            
            if (result != null)
            {
                return result;
            }

            x = startPosition.x - radius;
            y = startPosition.y - radius;
            result = TryGetFreeNode(grid, x, y);
            
            return result;
        }

        /// <summary>
        /// Returns null both for off-grid coordinates and for walls, so callers treat either as a
        /// reason to keep searching; the bounds check runs first because indexing outside the array
        /// would throw.
        /// </summary>
        private static NodeResult TryGetFreeNode(GridNode[,] grid, int xPos, int yPos)
        {
            if (!IsInBoundaries(grid.GetLength(XDimension), grid.GetLength(YDimension), xPos, yPos)) return null;

            return (!grid[xPos, yPos].IsWall)
                ? new NodeResult(SearchResult.Success, grid[xPos, yPos], new Vector2(xPos, yPos))
                : null;
        }

        /// <summary>
        /// gridHeight is compared with xPos and gridWidth with yPos, matching the argument order
        /// used by TryGetFreeNode; each range runs from 0 inclusive to the size exclusive.
        /// </summary>
        private static bool IsInBoundaries(int gridHeight, int gridWidth, int xPos, int yPos)
        {
            return (xPos < gridHeight) && (xPos >= 0) && (yPos < gridWidth) && (yPos >= 0);
        }

        /// <summary>
        /// Per axis, takes the larger of the distance to the low edge (the index) and to the high
        /// edge (size minus index), so the high side counts one past the last index.
        /// </summary>
        private static Vector2 GetMaximumRadius(GridNode[,] grid, Vector2Int positionInGrid)
        {
            var maxRadiusByX = Mathf.Max(positionInGrid.x, grid.GetLength(XDimension) - positionInGrid.x);
            var maxRadiusByY = Mathf.Max(positionInGrid.y, grid.GetLength(YDimension) - positionInGrid.y);
           
            return new Vector2(maxRadiusByX, maxRadiusByY);
        }

        /// <summary>
        /// True when the grid is null, either dimension is empty, or the truncated start lies
        /// outside it; the null test comes first, so the later GetLength calls never run on null.
        /// </summary>
        private static bool IsGridError(GridNode[,] grid, Vector2Int startPosition)
        {
            return grid == null ||
                   grid.GetLength(XDimension) < 1 ||
                   grid.GetLength(XDimension) <= startPosition.x ||
                   startPosition.x < 0 ||
                   grid.GetLength(YDimension) < 1 ||
                   grid.GetLength(YDimension) <= startPosition.y ||
                   startPosition.y < 0;
        }

        #endregion

        /// <summary>
        /// Integer index pair that takes the place of UnityEngine.Vector2Int inside NodeFinder; the
        /// Vector2 constructor casts each component, which truncates toward zero.
        /// </summary>
        private struct Vector2Int
        {
            public Vector2Int(Vector2 vector)
            {
                x = (int) vector.x;
                y = (int) vector.y;
            }

            public Vector2Int(int newX, int newY)
            {
                x = newX;
                y = newY;
            }

            public Vector2 Vector2()
            {
                return new Vector2(x, y);
            }

            public readonly int x;

            public readonly int y;
        }
    }

    /// <summary>
    /// The single-argument constructor leaves Node null and Position at (0, 0), so those hold a
    /// cell only when Result is Success.
    /// </summary>
    public class NodeResult
    {
        public NodeResult(SearchResult result)
        {
            Result = result;
        }

        public NodeResult(SearchResult result, GridNode node, Vector2 nodePosition)
        {
            Result = result;
            Node = node;
            Position = nodePosition;
        }

        public SearchResult Result { get; private set; }

        public GridNode Node { get; private set; }

        public Vector2 Position { get; private set; }
    }
}
