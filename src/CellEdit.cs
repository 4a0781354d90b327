using UnityEngine;

/// <summary>
/// One cell of the map editor's grid (the manager's CellEditPrefab): shows its colour id's colour
/// and paints with the editor's brush when pressed or dragged over.
/// </summary>
public class CellEdit : MonoBehaviour {
	private MapEditor _mapEditor;
	private int _x;
	private int _y;

	public void Initialize(MapEditor mapEditor, int x, int y) {
		_mapEditor = mapEditor;
		_x = x;
		_y = y;
	}

	public void SetColor(Color color) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.color = color;
		}
	}

	public void Paint() {
		if (_mapEditor != null) {
			_mapEditor.Draw(_x, _y);
		}
	}

	/// <summary>
	/// NGUI: a press starts a stroke.
	/// </summary>
	private void OnPress(bool isDown) {
		if (isDown) {
			Paint();
		}
	}

	/// <summary>
	/// NGUI: the stroke goes on over this cell.
	/// </summary>
	private void OnDragOver(GameObject draggedObject) {
		Paint();
	}
}
