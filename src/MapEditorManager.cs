/*
 * Builds the map editor's UI under a panel at startup and routes button callbacks to the MapEditor
 * it finds or attaches there. Awake binds the width and height inputs and registers palette
 * colours. Later handlers pick colour ids and brushes, and create or save maps. Awake must run
 * before any handler, since they all use the editor it sets up.
 */
using UnityEngine;

public class MapEditorManager : MonoBehaviour {
	[SerializeField] private GameObject _mapEditorUIPrefab;
	[SerializeField] private UIPanel _mainPanel;
	private UIInput UIInputWidth;
	private UIInput UIInputHeight;
	[SerializeField] private GameObject _cellEditPrefab;

	[SerializeField] string _modelName;

	private static MapEditorManager _instance;

	public static MapEditorManager instance {
		get {
			// Looked up with FindObjectOfType on first access and cached; Unity's null check is
			// also true for a destroyed object, so a new search runs then.
			if (_instance == null) {
				_instance = FindObjectOfType<MapEditorManager>();
			}
			return _instance;
		}
	}

	public GameObject CellEditPrefab {
		get { return _cellEditPrefab; }
	}

	MapEditor _mapEditor;

	public MapEditor MapEditor {
		get { return _mapEditor; }
	}

	string _mapName;

	/// <summary>
	/// Puts the editor's UI under the main panel and takes the editor and the two size fields
	/// (named after the fields) from it; the map is saved under the model name. Each palette
	/// button (one calling ColorClick with its id) registers its colour for that id.
	/// </summary>
	void Awake() {
		GameObject editorUI = NGUITools.AddChild(_mainPanel.gameObject, _mapEditorUIPrefab);
		_mapEditor = editorUI.GetComponentInChildren<MapEditor>(true);
		// If the prefab carries no MapEditor, one is attached to the UI root so later calls still
		// have an editor.
		if (_mapEditor == null) {
			_mapEditor = editorUI.AddComponent<MapEditor>();
		}
		_mapName = _modelName;
		_mapEditor.MapName = _mapName;
		foreach (UIInput input in editorUI.GetComponentsInChildren<UIInput>(true)) {
			if (input.name == "UIInputWidth") {
				UIInputWidth = input;
			} else if (input.name == "UIInputHeight") {
				UIInputHeight = input;
			}
		}
		foreach (UIButton button in editorUI.GetComponentsInChildren<UIButton>(true)) {
			foreach (EventDelegate del in button.onClick) {
				if (del.methodName == "ColorClick") {
					// int.Parse throws if a ColorClick parameter is not an integer string, which
					// ends Awake before the remaining buttons are read.
					AddBrushColor(int.Parse((string)del.parameters[0].value), button.GetComponent<UIWidget>().color);
				}
			}
		}
	}

	void AddBrushColor(int id, Color color) {
		_mapEditor.AddColor(id, color);
	}

	void ColorClick(string idStr) {
		int id = 0;
		// A non-numeric id is ignored, leaving the current selection unchanged.
		if (int.TryParse(idStr, out id)) {
			_mapEditor.MapContainer.SelectDrawColorId(id);
			Debug.Log("Selected id = " + id);
		}
	}
	
	public void Initialize(int[,] mapArray) {
	}
	
	public void RegisterCell(int xPos, int yPos, CellEdit cellEdit) {
		_mapEditor.RegisterCell(xPos, yPos, cellEdit);
	}

	public void Radius1() {
		_mapEditor.MapContainer.SetBrush(new RadiusBrush(1));
	}

	public void Radius3() {
		_mapEditor.MapContainer.SetBrush(new RadiusBrush(3));
	}

	public void CreateMap() {
		int width = 0;
		int height = 0;
		// If either field fails to parse, for example when it is empty or reads "abc", nothing is
		// created or saved.
		if (!int.TryParse(UIInputWidth.value, out width)) {
			return;
		}

		if (!int.TryParse(UIInputHeight.value, out height)) {
			return;
		}
		_mapEditor.CreateNewMapData(width, height);
		_mapEditor.SaveMap();
	}

	public void SaveMap() {
		_mapEditor.SaveMap();
	}
}
