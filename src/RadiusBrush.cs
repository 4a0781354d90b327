using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Round brush of the map editor: it covers every cell closer to the painted cell than its radius,
/// so radius 1 is the cell alone and radius 3 a disc five cells across.
/// </summary>
public class RadiusBrush {
	private readonly int _radius;

	public RadiusBrush(int radius) {
		_radius = Mathf.Max(1, radius);
	}

	/// <summary>
	/// The cells the brush covers around (x, y), inside a map of width by height.
	/// </summary>
	public List<Vector2Int> GetCells(int x, int y, int width, int height) {
		List<Vector2Int> cells = new List<Vector2Int>();
		int reach = _radius - 1;
		for (int dx = -reach; dx <= reach; dx++) {
			for (int dy = -reach; dy <= reach; dy++) {
				if (dx * dx + dy * dy >= _radius * _radius) {
					continue;
				}
				int cellX = x + dx;
				int cellY = y + dy;
				if (cellX >= 0 && cellY >= 0 && cellX < width && cellY < height) {
					cells.Add(new Vector2Int(cellX, cellY));
				}
			}
		}
		return cells;
	}
}
