/*
 * Tracks which cells of an island map are blocked and which units occupy them. InitGrid builds the
 * cells from an int map. TakePlaceOnIsland and FreePlaceOnIsland add or remove a unit over a
 * rectangle, and CheckPlace and CheckTile read the wall flags to decide whether something fits.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerritoryGrid
{
    GridNode[,] grid;

    public TerritoryGrid() { }

    public void InitGrid(int cells, int rows, int[,] islandMap)
    {
        grid = new GridNode[cells, rows];
        for (int i = 0; i < cells; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                // Map value 0 becomes a wall with zone 0; any other value becomes a passable cell
                // whose zone id is that value. islandMap must be at least cells by rows.
                if (islandMap[i, j] == 0)
                {
                    grid[i, j] = new GridNode(0, true);
                }
                else
                {
                    grid[i, j] = new GridNode(islandMap[i, j], false);
                }
            }
        }
    }


    public void FreePlaceOnIsland(Vector2 positionInGrid, Vector2 lengthXwidth, Unit removeUnit)
    {
        // The start is truncated but the end is compared as a float, so position (2.5, 0) with
        // size (2, 1) covers columns 2, 3 and 4 of row 0.
        for (int i = (int) positionInGrid.x; i < positionInGrid.x + lengthXwidth.x; i++)
        {
            for (int j = (int) positionInGrid.y; j < positionInGrid.y + lengthXwidth.y; j++)
            {
                if (grid[i,j].obj.Contains(removeUnit))
                    grid[i,j].obj.Remove(removeUnit);
                
                // A cell left with no units becomes passable, whatever wall flag InitGrid gave it.
                if(grid[i,j].obj.Count <= 0)
                    grid[i, j].isWall = false;
            }
        }
    }
    
    /// <summary>
    /// Each unit is added to a cell once. isWall is set when takePlace is true, so passing false registers
    /// the unit without blocking the cell.
    /// </summary>
    public void TakePlaceOnIsland(Vector2 positionInGrid, Vector2 lengthXwidth, Unit addUnit, bool takePlace = true)
    {
        for (int i = (int) positionInGrid.x; i < positionInGrid.x + lengthXwidth.x; i++)
        {
            for (int j = (int) positionInGrid.y; j < positionInGrid.y + lengthXwidth.y; j++)
            {
                if (!grid[i, j].obj.Contains(addUnit))
                    grid[i, j].obj.Add(addUnit);

                // OR-ing keeps a wall set by another unit or by InitGrid; passing false never
                // clears it.
                grid[i, j].isWall |= takePlace;
            }
        }
    }
    
    public bool CheckPlace(Vector2 positionInGrid, Vector2 lengthXwidth)
    {
        bool result = true;
        int gridHeight = (int) positionInGrid.x + (int) lengthXwidth.x;
        int gridWidth = (int) positionInGrid.y+(int)lengthXwidth.y;
        
        // Bounds are tested on the truncated sums before any cell is read, so a footprint reaching
        // past the grid returns false instead of throwing.
        if (gridHeight < grid.GetLength(0) && gridWidth < grid.GetLength(1))
        {
            for (int i = (int) positionInGrid.x; i < positionInGrid.x + lengthXwidth.x; i++)
            {
                for (int j = (int) positionInGrid.y; j < positionInGrid.y + lengthXwidth.y; j++)
                {
                    if (grid[i, j].isWall)
                    {
                        result = false;
                        // Leaves only the inner loop; the outer loop keeps going, but result stays
                        // false.
                        break;
                    }
                }
            }
        }
        else
        {
            result = false;
        }

        return result;
    }

    public bool CheckTile(int x, int y)
    {
        return grid[x, y].isWall;
    }

    class GridNode
    {
        public GridNode()
        {
            zoneId = 0;
            isWall = false;
            obj = new List<Unit>();
        }

        public GridNode(int setId, bool setWall)
        {
            zoneId = setId;
            isWall = setWall;
            obj = new List<Unit>();
        }


        public int zoneId;
        public bool isWall;
        public List<Unit> obj;
    }
}
