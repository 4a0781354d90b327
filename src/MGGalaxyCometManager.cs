/*
 * Spawns comets and gives each one an alert object at the alert prefab's x and the comet's height.
 * It stops new spawns while the comet-disable booster runs and starts them again when that booster
 * ends. Both changes come from BoosterManager's static events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MGGalaxyCometManager : MovingObjectManager<MGGalaxyComet, GameDataModel.MGGalaxyCometData> {

    [SerializeField] GameObject AlertPrefab;
    bool isSpawnEnabled = true;
    void Start() {
        base.Start();
        // The events are static and outlive this component, so OnDestroy removes these same
        // handlers.
        BoosterManager.OnUseBooser += OnCometDisable;
        BoosterManager.OnEndBooster += OnCometEnable;
    }
    void OnDestroy() {
        base.OnDestroy();
        BoosterManager.OnUseBooser -= OnCometDisable;
        BoosterManager.OnEndBooster -= OnCometEnable;
    }
    public override void InitializeObject(MGGalaxyComet newObject) {
        // Only a horizontal speed is set; Move subtracts the speed, so a positive value moves the
        // comet left.
        newObject.Initialize(getRandomPosition(), new Vector2(UnityEngine.Random.Range(levelData.speed.min, levelData.speed.max), 0));
    }

    protected override void spawnObject() {
        // Comets already flying keep moving; only new spawns are skipped.
        if (!isSpawnEnabled) {
            return;
        }
        MGGalaxyComet comet = setupObject();
        GameObject alert = Instantiate(AlertPrefab);
        comet.Alert = alert;
        float finalYPosition = comet.transform.position.y;
        // The alert keeps the prefab's fixed x column. MGGalaxyComet.Move destroys it when the
        // comet reaches that x.
        alert.transform.position = new Vector3(AlertPrefab.transform.position.x, finalYPosition);
    }

    protected override void OnLevelChange(int level) {
        levelData = Levels[level].comet;
    }

    void OnCometDisable(int effect) {
        // OnUseBooser fires for every booster id, so other boosters are ignored here.
        if(effect==BoosterManager.BoosterCometDisableID) {
            isSpawnEnabled = false;
        }
    }
    void OnCometEnable(int effect) {
        if(effect==BoosterManager.BoosterCometDisableID) {
            isSpawnEnabled = true;
        }
    }
}
