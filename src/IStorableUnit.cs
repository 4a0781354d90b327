/*
 * Internal contract for a unit that is told when it moves to the store.
 */
using UnityEngine;

internal interface IStorableUnit
{
    void OnMoveToStore();
}
