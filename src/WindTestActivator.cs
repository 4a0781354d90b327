/*
 * Editor helper: the inspector context menu entry Test WIND wraps the island grid in a Wind and
 * runs WindTest on it.
 */
using Core.Territory.AdditionalEffects;
using UnityEngine;

public class WindTestActivator : MonoBehaviour
{
    [SerializeField] private Island island;

    private void Start()
    {
       // Logs an error on Start that names this component and its GameObject.
       Debug.LogError("Delete this component "+this.ToString()+"\non "+name);
    }

    [ContextMenu("Test WIND")]
    void Test()
    {
        GridNode[,] islandGrid = island.grid;
        Wind wind = new Wind(islandGrid);
        WindTest test = new WindTest(wind);
    }
}
