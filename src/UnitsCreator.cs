/*
 * Places a unit on the island by grid position. CreateUnit hands SetUnitOnIsland to
 * PrefabsManager.TryLoadUnit. That step clones the prefab inactive, positions it under the Island,
 * registers it with WorldManager.BuyUnit, then activates it and runs the optional callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class UnitsCreator
{
    public static void CreateUnit(int unitSid, Vector2 positionInGrid, Action<Unit> callback = null)
    {
        PrefabsManager.instance.TryLoadUnit(unitSid, positionInGrid, callback, SetUnitOnIsland);
    }

    private static void SetUnitOnIsland(int unitSid, Vector2 positionInGrid, Action<Unit> callback)
    {
        GameObject parentGO = InstanctiateObject(unitSid);
        Unit unit = parentGO.GetComponentInChildren<Unit>(true);

        SetPositionSettings(parentGO, unit.replace, positionInGrid);
        unit.replace.isStatic = true;
        unit.replace.IsCreated = true;
        unit.unitData.sid = unitSid.ToString();

        WorldManager.instance.BuyUnit(unit);
        parentGO.SetActive(true);

        if (callback != null)
            callback(unit);
    }

    private static GameObject InstanctiateObject(int unitSid)
    {
        GameObject unitGo = PrefabsManager.instance.GetUnit(unitSid);
        // Deactivating the prefab before Instantiate makes the clone start inactive, so its
        // components wake only when SetUnitOnIsland activates it after setup; the prefab is
        // switched back on at once.
        unitGo.SetActive(false);
        GameObject parentGO = GameObject.Instantiate(unitGo);
        unitGo.SetActive(true);

        return parentGO;
    }

    private static void SetPositionSettings(GameObject parentGO, Replace replace, Vector2 positionInGrid)
    {
        Island island = GameObject.FindObjectOfType<Island>();

        parentGO.transform.parent = island.transform;

        // The position uses absolute grid values, so signs are ignored. For (3, 1), x = -(1 - 3) *
        // 0.44175 / 2 = 0.44175 and y = -(1 + 3) * 0.24225 / 2 = -0.4845, before CheckMaxCoords.
        float xLocalPos = -(Mathf.Abs(positionInGrid.y) - Mathf.Abs(positionInGrid.x)) * 0.44175f / 2;
        float yLocalPos = -(Mathf.Abs(positionInGrid.y) + Mathf.Abs(positionInGrid.x)) * 0.24225f / 2;

        parentGO.transform.localPosition = MainCameraModel.Instance.CheckMaxCoords(new Vector3(xLocalPos, yLocalPos, 0f));
        replace.positionInGrid = positionInGrid;
        replace.unitIsland = island;
        replace.UpdateSortOrder();
    }
}
