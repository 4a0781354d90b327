/*
 * Spawns and moves background objects. Each object gets a random position and a horizontal speed
 * drawn from the current level's background speed range.
 */
using UnityEngine;

public class BackgroundObjectsManager : MovingObjectManager<BackgroundObject, GameDataModel.MGGalaxyCommonData>
{
    /// <summary>
    /// Default speed and time ranges, used until OnLevelChange replaces them.
    /// </summary>
    [SerializeField] private GameDataModel.MGGalaxyCommonData baseLevelData = new GameDataModel.MGGalaxyCommonData()
    {
        speed = new GameDataModel.MGGalaxyBorders() {min = 4f, max = 5f},
        time = new GameDataModel.MGGalaxyBorders() {min = 4f, max = 5f}
    };


    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
        base.Update();

        // Pressing Space spawns one extra object at once through setupObject.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            setupObject();
        }
    }

    public override void InitializeObject(BackgroundObject newObject)
    {
        // Random.Range with floats can return any value from min to max inclusive. With the
        // defaults, the speed falls between 4 and 5.
        newObject.Initialize(getRandomPosition(), Random.Range(levelData.speed.min, levelData.speed.max));
    }

    protected override void OnLevelChange(int level)
    {
        // The level number indexes Levels directly, so it must be a valid index there.
        levelData = Levels[level].background;
    }
    
}
