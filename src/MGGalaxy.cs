/*
 * Creates the player from its prefab when the scene starts and then holds Time.timeScale at the
 * serialized timeScale value, which starts as the scale already in effect.
 */
using UnityEngine;

public class MGGalaxy : Minigame {
    [SerializeField] BackgroundObjectsManager backgroundObjectsManager;

    [SerializeField] MGGalaxyDataManager dataManager;
    [SerializeField] MGGalaxyCometManager cometManager;
    [SerializeField] MGGalaxyAsteroidManager asteroidManager;

    [SerializeField] GameObject playerPrefab;
    [SerializeField] float timeScale;
    GameObject player;

    void Start() {
        SpriteManager.instance.InitializeSpriteManager();
        player = Instantiate(playerPrefab);
        timeScale = Time.timeScale;
    }
    void Update() {
        // This runs every frame, so a time scale set elsewhere is undone on the next Update;
        // change the serialized field instead to change game speed.
        Time.timeScale = timeScale;
    }

    public MGGalaxyPlayer getPlayerInstance() { return player.GetComponent<MGGalaxyPlayer>(); }
}
