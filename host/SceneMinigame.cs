// The minigame's scene "MGGalaxy" (MinigameManager loads it by name): its managers, interface and comet prefab,
// wired as the scene would wire them.
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		void BuildMinigameScene()
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject camera = Root("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			GameObject uiRoot = Root("UI Root");
			uiRoot.AddComponent<UIRoot>();
			GameObject uiCamera = Child(uiRoot, "Camera");
			uiCamera.AddComponent<Camera>();
			uiCamera.AddComponent<UICamera>();
			uiRoot.AddComponent<WindowManager>().windowsPrefabs = WindowPrefabs();
			Child(uiRoot, "OverDepthItems").AddComponent<OverDepthItems>();
			WireSpriteManager(Root("SpriteManager").AddComponent<SpriteManager>());
			GameObject sound = Root("SoundManager");
			WireAll(sound.AddComponent<SoundManager>());
			sound.AddComponent<AudioNames>();
			GameObject comet = Child(prefabs, "Comet");
			comet.AddComponent<SpriteRenderer>();
			comet.AddComponent<MGGalaxyComet>();
			MGGalaxyCometManager comets = Root("Comets").AddComponent<MGGalaxyCometManager>();
			Set(comets, "objectPrefab", comet);
			Set(comets, "AlertPrefab", Child(prefabs, "CometAlert"));
			GameObject managers = Root("Managers");
			managers.AddComponent<MGGalaxySaveController>();
			managers.AddComponent<BoosterManager>();
			MGGalaxyDataManager data = managers.AddComponent<MGGalaxyDataManager>();
			MGGalaxyUIManager ui = WireAll(Root("UI").AddComponent<MGGalaxyUIManager>());
			GameObject counter = (GameObject)FindField(typeof(MGGalaxyUIManager), "Counter").GetValue(ui); // the floating "+1" over a bar
			counter.AddComponent<UILabel>();
			counter.AddComponent<Animator>();
			Set(data, "UIManager", ui);
			Set(data, "effectManager", managers.AddComponent<MGGalaxyEffectManager>());
			ActivateRoots();
		}
	}
}
