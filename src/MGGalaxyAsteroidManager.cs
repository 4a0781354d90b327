/*
 * Spawns asteroids at a random point inside one of the spawner rectangles and sends each one at
 * the level's speed along a direction taken from a point derived from the player's collider. The
 * player is looked up once in Start. On each level change the asteroid settings for that level
 * replace levelData, which sets the speed range for later spawns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MGGalaxyAsteroidManager : MovingObjectManager<MGGalaxyAsteroid, GameDataModel.MGGalaxyAsteroidData> {
    MGGalaxy gameManager;
    MGGalaxyPlayer _player;
    [SerializeField] RectTransform[] _spawners;

    const float MIN_X_POSITION = 2f;
    const float MAX_X_POSITION = 9f;
    const float TOP_Y_POSITION = 6f;
    const float BOTTOM_Y_POSITION = -6f;

    int minDamage;
    int maxDamage;

    void Start() {
        base.Start();
        // This relies on MGGalaxy.Start having already instantiated the player; if this runs
        // first, the lookup has no player to return.
        _player = GameObject.FindObjectOfType<MGGalaxy>().getPlayerInstance();
    }

    public override void InitializeObject(MGGalaxyAsteroid newObject) {
        Vector3 startPosition = GetStartPosition();
        // The speed depends on the start position, so the position has to be chosen first.
        newObject.Initialize(startPosition, getSpeed(startPosition));
    }

    RectTransform GetRandomSpawner() {
        System.Random rand = new System.Random();
        int randomSpawnerIndex = rand.Next(0, _spawners.Length);
        return _spawners[randomSpawnerIndex];
    }

    Vector3 GetStartPosition() {
        var spawner = GetRandomSpawner();
        // The offsets from 0 to the rect width and height are added to the spawner's world
        // position, so the spawn point lies on the rect's width and height measured from its
        // pivot.
        float x = spawner.transform.position.x + UnityEngine.Random.Range(0, spawner.rect.width);
        float y = spawner.transform.position.y + UnityEngine.Random.Range(0, spawner.rect.height);

        return new Vector3(x, y, 0);
    }

    Vector3 GetPlayerCenter() {
        Vector3 originPosition = _player.transform.position;
        BoxCollider2D playerCollider = _player.GetComponent<BoxCollider2D>();

        // For example, a player at (-5, 0) with collider offset (0, 0), size (1, 2) and scale 1
        // gives (-4, -2).
        return new Vector3(originPosition.x + (playerCollider.offset.x + playerCollider.size.x) * _player.transform.localScale.x,
         originPosition.y - (playerCollider.offset.y + playerCollider.size.y) * _player.transform.localScale.y);
    }

    Vector2 getSpeed(Vector3 selfPosition) {
        Vector3 playerCenter = GetPlayerCenter();
        float speed = UnityEngine.Random.Range(levelData.speed.min, levelData.speed.max);
        float distance = getDistance(selfPosition, playerCenter);

        // These are just the absolute differences |dx| and |dy|, so the ratios below carry no sign
        // of their own.
        double a = Math.Sqrt(Math.Pow(playerCenter.x - selfPosition.x, 2));
        double b = Math.Sqrt(Math.Pow(playerCenter.y - selfPosition.y, 2));

        double xRatio = a / distance;
        // The vertical sign comes only from which side of y = 0 the asteroid spawns on. Move
        // subtracts the speed, so a positive value moves it down. For example, a spawn at (9, 4),
        // a target at (0, 0) and speed 5 give a distance of about 9.85 and a speed of about (4.57,
        // 2.03), so it moves left and down.
        double yRatio = b / distance * (selfPosition.y < 0 ? -1 : 1);

        return new Vector2((float)(speed * xRatio), (float)(speed * yRatio));
    }

    float getDistance(Vector2 p1, Vector2 p2) {
        return (float)Math.Sqrt(Math.Pow(p1.x - p2.x, 2) + Math.Pow(p1.y - p2.y, 2));
    }

    protected override void OnLevelChange(int level) {
        levelData = Levels[level].asteroid;
    }
}
