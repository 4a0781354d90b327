using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map being edited: width by height cells, each holding a colour id (0 is no ground, any
/// other id is the zone map id the game reads from GameData/Islands), plus the colour id and brush
/// the next paint stroke uses.
/// </summary>
public class MapContainer {
	private int[,] _cells = new int[0, 0];
	private int _drawColorId;
	private RadiusBrush _brush = new RadiusBrush(1);

	public int Width {
		get { return _cells.GetLength(0); }
	}

	public int Height {
		get { return _cells.GetLength(1); }
	}

	public void Create(int width, int height) {
		_cells = new int[width, height];
	}

	public int GetCell(int x, int y) {
		return _cells[x, y];
	}

	public void SelectDrawColorId(int id) {
		_drawColorId = id;
	}

	public void SetBrush(RadiusBrush brush) {
		_brush = brush;
	}

	/// <summary>
	/// Paints the brush around (x, y) with the selected colour id; returns the cells it covered.
	/// </summary>
	public List<Vector2Int> Draw(int x, int y) {
		List<Vector2Int> cells = _brush.GetCells(x, y, Width, Height);
		foreach (Vector2Int cell in cells) {
			_cells[cell.x, cell.y] = _drawColorId;
		}
		return cells;
	}

	/// <summary>
	/// The cells column by column (all y of x 0, then of x 1 ...), the order of mapArray.
	/// </summary>
	public int[] ToArray() {
		int[] array = new int[Width * Height];
		int i = 0;
		for (int x = 0; x < Width; x++) {
			for (int y = 0; y < Height; y++) {
				array[i++] = _cells[x, y];
			}
		}
		return array;
	}
}
