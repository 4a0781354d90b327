using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Editor tool behind MapEditorManager's buttons: makes a map of a given size as a grid of
/// CellEdit cells, paints colour ids into it with the MapContainer's brush, and saves it as the
/// island grid file the game reads (GameDataModel.IslandCellDataModel: mapWidth, mapHeight and
/// mapArray in GameData/Islands/&lt;MapName&gt;.json).
/// </summary>
public class MapEditor : MonoBehaviour {
	/// <summary>
	/// Same folder IslandCellDataModel reads from, relative to the project folder.
	/// </summary>
	private const string DataPath = "Assets/Resources/GameData/Islands/";

	[SerializeField] private Transform _cellsRoot;
	[SerializeField] private float _cellSize = 10f;
	[SerializeField] private string _mapName;

	private readonly MapContainer _mapContainer = new MapContainer();
	private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
	private CellEdit[,] _cells = new CellEdit[0, 0];

	/// <summary>
	/// Shape of the saved file.
	/// </summary>
	private class MapFile {
		public int mapWidth;
		public int mapHeight;
		public int[] mapArray;
	}

	public MapContainer MapContainer {
		get { return _mapContainer; }
	}

	/// <summary>
	/// Island name the map is saved under.
	/// </summary>
	public string MapName {
		get { return _mapName; }
		set { _mapName = value; }
	}

	/// <summary>
	/// Colour in which cells of this colour id are shown.
	/// </summary>
	public void AddColor(int id, Color color) {
		_colors[id] = color;
		UpdateAllCells();
	}

	public void RegisterCell(int x, int y, CellEdit cellEdit) {
		if (x < 0 || y < 0 || x >= _cells.GetLength(0) || y >= _cells.GetLength(1)) {
			return;
		}
		_cells[x, y] = cellEdit;
		cellEdit.Initialize(this, x, y);
		UpdateCell(x, y);
	}

	/// <summary>
	/// A new empty map (all cells 0) of the given size, replacing the one being edited.
	/// </summary>
	public void CreateNewMapData(int width, int height) {
		if (width <= 0 || height <= 0) {
			Debug.LogWarning("MapEditor: a map needs a positive width and height, not " + width + "x" + height);
			return;
		}

		foreach (CellEdit cell in _cells) {
			if (cell != null) {
				Destroy(cell.gameObject);
			}
		}

		_mapContainer.Create(width, height);
		_cells = new CellEdit[width, height];

		GameObject cellPrefab = MapEditorManager.instance != null ? MapEditorManager.instance.CellEditPrefab : null;
		if (cellPrefab == null) {
			return;
		}
		Transform root = _cellsRoot != null ? _cellsRoot : transform;
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				GameObject cellObject = NGUITools.AddChild(root.gameObject, cellPrefab);
				cellObject.transform.localPosition = new Vector3(x * _cellSize, -y * _cellSize, 0f);
				CellEdit cell = cellObject.GetComponent<CellEdit>();
				if (cell == null) {
					cell = cellObject.AddComponent<CellEdit>();
				}
				RegisterCell(x, y, cell);
			}
		}
	}

	/// <summary>
	/// Paints the brush at the cell and shows the change.
	/// </summary>
	public void Draw(int x, int y) {
		foreach (Vector2Int cell in _mapContainer.Draw(x, y)) {
			UpdateCell(cell.x, cell.y);
		}
	}

	public void SaveMap() {
		if (string.IsNullOrEmpty(_mapName)) {
			Debug.LogWarning("MapEditor: no map name to save under");
			return;
		}
		if (_mapContainer.Width == 0 || _mapContainer.Height == 0) {
			Debug.LogWarning("MapEditor: no map to save");
			return;
		}

		MapFile file = new MapFile {
			mapWidth = _mapContainer.Width,
			mapHeight = _mapContainer.Height,
			mapArray = _mapContainer.ToArray()
		};
		Directory.CreateDirectory(DataPath);
		string path = DataPath + _mapName + ".json";
		File.WriteAllText(path, JsonMapper.ToJson(file));
		Debug.Log("MapEditor: saved " + path);
	}

	private void UpdateAllCells() {
		for (int x = 0; x < _cells.GetLength(0); x++) {
			for (int y = 0; y < _cells.GetLength(1); y++) {
				UpdateCell(x, y);
			}
		}
	}

	private void UpdateCell(int x, int y) {
		CellEdit cell = _cells[x, y];
		Color color;
		if (cell != null && _colors.TryGetValue(_mapContainer.GetCell(x, y), out color)) {
			cell.SetColor(color);
		}
	}
}
