/*
 * Reuses instances of one pattern object parented under the UI camera. CreatePool must run first;
 * Get then hands out the next instance, growing the pool by one when all are taken, and ResetPool
 * hides the instances not handed out since the last reset and rewinds the index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPool
{
    private GameObject pattern;
    private List<GameObject> pooledObjects;
    private int currentIndex;

    public int Count
    {
        get { return pooledObjects.Count; }
    }

    public T Get<T>() where T : MonoBehaviour
    {
        // When every instance has been handed out, one more is created, so the pool grows by one
        // per extra Get.
        if (currentIndex >= Count)
        {
            AddNewElement(currentIndex);
        }

        var result = pooledObjects[currentIndex].GetComponent<T>();
        // Instances handed out since the last reset stay active when the pool is reset again.
        if (!result.gameObject.activeInHierarchy)
            result.gameObject.SetActive(true);

        currentIndex++;
        return result;
    }

    private void AddNewElement(int index)
    {
        // New instances are parented under the UI camera's object.
        var newElement = NGUITools.AddChild(UICamera.mainCamera.gameObject, pattern);

        pooledObjects.Add(newElement);
    }

    public void CreatePool(GameObject patternObject, int count = 1)
    {
        pattern = patternObject;
        pooledObjects = new List<GameObject>();

        for (int i = 0; i < count; i++)
        {
            AddNewElement(i);
        }
    }

    public void ResetPool()
    {
        // For example, with 5 instances and 3 Gets, instances 3 and 4 are hidden and the index
        // returns to 0.
        for (int i = currentIndex; i < Count; i++)
        {
            pooledObjects[i].SetActive(false);
        }
        currentIndex = 0;
    }
}
