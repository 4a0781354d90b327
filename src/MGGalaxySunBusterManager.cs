/*
 * Pools sun boosters, starting each at a random height with random speed, using the level's
 * sunBuster timing and speed ranges.
 */
using GameDataModel;
using UnityEngine;


public class MGGalaxySunBusterManager : MovingObjectManager<MGGalaxySunBuster,MGGalaxySunBusterData>
{

    public override void InitializeObject(MGGalaxySunBuster newObject)
    {
        newObject.Initialize(getRandomPosition(),getRandomXSpeed());
    }

    protected override void OnLevelChange(int level)
    {
        levelData = Levels[level].sunBuster;
    }
}
