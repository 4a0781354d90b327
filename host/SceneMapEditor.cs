// The map editor's scene (`--map-editor <name>`): the main panel and the MapEditorManager, wired before its Awake with the
// editor's UI (the MapEditor, the two size fields, the buttons and the palette), the cell prefab and the name the map is
// saved under (Assets/Resources/GameData/Islands/<name>.json, beside the folder the start is run from).
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		public const string MapEditorScene = "MapEditor";

		/// <summary>The palette's colours by id: 0 no ground, else the map id of a zone.</summary>
		static readonly Color[] Palette = { Color.blue, Color.green, Color.red, new Color(1f, 1f, 0f) };

		/// <summary>The island map the editor scene edits and saves.</summary>
		public string MapName { get; set; }

		void BuildMapEditorScene()
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject uiRoot = Root("UI Root");
			uiRoot.AddComponent<UIRoot>();
			GameObject uiCamera = Child(uiRoot, "Camera");
			uiCamera.AddComponent<Camera>();
			uiCamera.AddComponent<UICamera>();
			MapEditorManager manager = Root("MapEditorManager").AddComponent<MapEditorManager>();
			Set(manager, "_mainPanel", Child(uiRoot, "MainPanel").AddComponent<UIPanel>());
			Set(manager, "_modelName", MapName);
			// the editor's UI, which the manager puts under the main panel: its buttons call the manager
			GameObject ui = Child(prefabs, "MapEditorUI");
			Set(ui.AddComponent<MapEditor>(), "_cellsRoot", Child(ui, "Cells").transform);
			Child(ui, "UIInputWidth").AddComponent<UIInput>();
			Child(ui, "UIInputHeight").AddComponent<UIInput>();
			foreach (string method in new[] { "CreateMap", "SaveMap", "Radius1", "Radius3" })
				Child(ui, method).AddComponent<UIButton>().onClick.Add(new EventDelegate(manager, method));
			// the palette: a button of each colour, named by its id, which it passes to ColorClick
			for (int id = 0; id < Palette.Length; id++)
			{
				GameObject color = Child(ui, id.ToString());
				color.AddComponent<UISprite>().color = Palette[id];
				EventDelegate click = new EventDelegate(manager, "ColorClick");
				Set(click, "mParameters", new[] { new EventDelegate.Parameter { obj = color, field = "name" } });
				color.AddComponent<UIButton>().onClick.Add(click);
			}
			Set(manager, "_mapEditorUIPrefab", ui);
			GameObject cell = Child(prefabs, "CellEdit");
			cell.AddComponent<UISprite>();
			cell.AddComponent<CellEdit>();
			Set(manager, "_cellEditPrefab", cell);
			ActivateRoots();
		}
	}
}
