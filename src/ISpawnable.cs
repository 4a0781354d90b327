/*
 * An object handled by a spawner: added, initialised, removed and identified by sid.
 */
using UnityEngine;

public interface ISpawnable
{
    void AddToSpawner();
    void Remove();
    int GetSid();
    void SpawnInit();
}
