/*
 * Spawns a copy of a prefab under one object and moves it with iTween to another object's position
 * over a set time, then destroys the copy. PlayForward and PlayBackward only swap which end is the
 * source and which is the destination.
 */
using System;
using UnityEngine;

[Serializable]
public class FlyItemEffect
{
    public GameObject parent;
    public GameObject target;
    public FlyItem itemPrefab;
    public float time;

    public void PlayForward()
    {
        Play(parent.transform, target.transform.position);
    }

    public void PlayBackward()
    {
        Play(target.transform, parent.transform.position);
    }

    private void Play(Transform parentTransform, Vector3 targetPosition)
    {
        FlyItem thisItem = GameObject.Instantiate(itemPrefab, parentTransform, false);
        // Zeroing the local position makes the copy start at its new parent's origin.
        thisItem.transform.localPosition = Vector3.zero;
        // iTween calls the method named by oncomplete on the moved object, so FlyItem has to keep
        // a public DestroySelf for the copy to be removed.
        iTween.MoveTo(thisItem.gameObject, iTween.Hash("position", targetPosition, "time", time, "oncomplete", "DestroySelf"));
    }
}

public class FlyItem : MonoBehaviour
{
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
