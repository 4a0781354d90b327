// The minigame's scene "MGGalaxy" (MinigameManager loads it by name): its managers, interface and prefabs (the
// player, the stars and boosters of the star patterns, asteroids, comets, background), wired as the scene would wire them.
using System.Linq;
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
			// the server's request signing, for what the loader's services send meanwhile (the online pings)
			Root("NetworkManager").AddComponent<NetworkManager>();
			// the player's level and units, which the galaxy shop reads its items against
			Root("UserManager").AddComponent<UserManager>();
			Root("UnitsManager").AddComponent<UnitsManager>();
			// the game makes the player from its prefab before the managers that aim at it start
			MGGalaxy game = Root("MGGalaxy").AddComponent<MGGalaxy>();
			Set(game, "playerPrefab", MinigamePlayer());
			GameObject comet = Flier<MGGalaxyComet>("Comet");
			Child(comet, "sparkles").AddComponent<ParticleSystem>(); // the sparks a hit leaves
			MGGalaxyCometManager comets = Root("Comets").AddComponent<MGGalaxyCometManager>();
			comets.transform.position = new Vector3(20f, 0f, 0f);
			Set(comets, "objectPrefab", comet);
			GameObject alert = Child(prefabs, "CometAlert");
			alert.transform.position = new Vector3(8f, 0f, 0f); // at the screen's right edge
			Set(comets, "AlertPrefab", alert);
			// asteroids come from above and below the screen's right half, aimed at the player
			MGGalaxyAsteroidManager asteroids = Root("Asteroids").AddComponent<MGGalaxyAsteroidManager>();
			GameObject asteroid = Flier<MGGalaxyAsteroid>("Asteroid");
			asteroid.AddComponent<TweenRotation>();
			Set(asteroids, "objectPrefab", asteroid);
			Set(asteroids, "_spawners", new[] { 6f, -6f }.Select(y =>
			{
				GameObject spawner = Child(asteroids.gameObject, "Spawner");
				spawner.transform.position = new Vector3(10f, y, 0f);
				return spawner.AddComponent<RectTransform>();
			}).ToArray());
			// stars fly in patterns that hold the sun, clock and frozen stars, each kind from its own manager
			MGGalaxyStarManager stars = Root("Stars").AddComponent<MGGalaxyStarManager>();
			GameObject star = Flier<MGGalaxyStar>("Star");
			Set(star.GetComponent<MGGalaxyStar>(), "glow", Child(star, "glow", false)); // lit while the sun booster runs
			Set(stars, "objectPrefab", star);
			Set(stars, "sunBusterManager", Boosters<MGGalaxySunBusterManager, MGGalaxySunBuster>("SunBuster"));
			Set(stars, "clockBusterManager", Boosters<MGGalaxyClockBusterManager, MGGalaxyClockBuster>("ClockBuster"));
			Set(stars, "frozenStarManager", Boosters<MGGalaxyFrozerStarManager, MGGalaxyFrozenStar>("FrozenStar"));
			BackgroundObjectsManager background = Root("Background").AddComponent<BackgroundObjectsManager>();
			background.transform.position = new Vector3(20f, 0f, 0f);
			GameObject backdrop = Child(prefabs, "BackgroundObject");
			backdrop.AddComponent<SpriteRenderer>();
			Set(backdrop.AddComponent<BackgroundObject>(), "sprites", new[] { new Sprite() });
			Set(background, "objectPrefab", backdrop);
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
			Set(game, "dataManager", data);
			Set(game, "cometManager", comets);
			Set(game, "asteroidManager", asteroids);
			Set(game, "backgroundObjectsManager", background);
			ActivateRoots();
		}

		/// <summary>The galaxy shop is the shop window's prefab with its own controller: the same tabs and pages.</summary>
		void WireMGGalaxyShopWindow(Window window)
		{
			WireShopWindow(window);
		}

		/// <summary>The player's ship: a body thrust up while the key is held, a box that touches what it flies into
		/// (off until a round starts), its exhaust and its animator.</summary>
		GameObject MinigamePlayer()
		{
			GameObject ship = Child(prefabs, "Player");
			ship.tag = "Player";
			ship.transform.position = new Vector3(-5f, 0f, 0f);
			ship.AddComponent<SpriteRenderer>();
			ship.AddComponent<BoxCollider2D>().enabled = false;
			MGGalaxyPlayer player = ship.AddComponent<MGGalaxyPlayer>();
			Set(player, "_rigidbody", ship.AddComponent<Rigidbody2D>());
			Set(player, "force", new Vector2(0f, 25f));
			Set(player, "buttFire", Child(ship, "buttFire").AddComponent<ParticleSystem>());
			Set(player, "PlayerAnimator", ship.AddComponent<Animator>());
			return ship;
		}

		/// <summary>A prefab of something that flies at the player: drawn, with a trigger box the player touches, tagged by its kind.</summary>
		GameObject Flier<T>(string kind) where T : MGGalaxyMovingObject
		{
			GameObject flier = Child(prefabs, kind);
			flier.tag = kind;
			flier.AddComponent<SpriteRenderer>();
			flier.AddComponent<BoxCollider2D>().isTrigger = true;
			flier.AddComponent<T>();
			return flier;
		}

		/// <summary>The manager of one kind of booster star, off the screen's right edge.</summary>
		TManager Boosters<TManager, T>(string kind) where TManager : Component where T : MGGalaxyMovingObject
		{
			GameObject root = Root(kind + "s");
			root.transform.position = new Vector3(20f, 0f, 0f);
			TManager manager = root.AddComponent<TManager>();
			Set(manager, "objectPrefab", Flier<T>(kind));
			return manager;
		}
	}
}
