/*
 * Gives each clock pickup its position and horizontal speed from the base manager's helpers, and
 * switches to that level's clockBuster settings on every level change.
 */
using UnityEngine;

public class MGGalaxyClockBusterManager : MovingObjectManager<MGGalaxyClockBuster, GameDataModel.MGGalaxyClockBusterData> {

    public override void InitializeObject(MGGalaxyClockBuster newObject) {
        newObject.Initialize(getRandomPosition(), getRandomXSpeed());
    }

    protected override void OnLevelChange(int level) {
        levelData = Levels[level].clockBuster;
    }

}
