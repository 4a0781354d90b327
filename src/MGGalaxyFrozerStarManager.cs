/*
 * Gives each frozen star its position and horizontal speed from the base manager's helpers, and
 * switches to that level's frozenStar settings on every level change.
 */
using UnityEngine;

public class MGGalaxyFrozerStarManager : MovingObjectManager<MGGalaxyFrozenStar, GameDataModel.MGGalaxyFrozenStarData> {
    public override void InitializeObject(MGGalaxyFrozenStar newObject) {
        newObject.Initialize(getRandomPosition(), getRandomXSpeed());
    }

    protected override void OnLevelChange(int level) {
        levelData = Levels[level].frozenStar;
    }
}
