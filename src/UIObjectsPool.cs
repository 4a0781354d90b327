/*
 * Keeps a list of clones of a prefab and tracks which one is first and which is last in a circular
 * order, without reordering the list. SetExtremeObjects must run after CreatePool to set first and
 * last from the ends of the list. GetPooledObjects then moves these markers, and GetSortedList
 * lists the objects starting at the current first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class UIObjectsPool : MonoBehaviour
{	
	public GameObject pooledObject;
	public List<GameObject> pooledObjects;
	public int pooledAmount = 10;
	
	private GameObject first;
	private GameObject last;
	
	public GameObject First
	{
		get { return first; }
	}
	public GameObject Last
	{
	    get { return last; }
	}
	
	public List<GameObject> GetSortedList()
	{
		var sorted = new List<GameObject>();
		
		// Example: with five objects and First at index 3, the result is indexes 3, 4, 0, 1, 2.
		int indexFirst = pooledObjects.IndexOf(First);
		for (int i = indexFirst; i < pooledObjects.Count; i++)
		{
			sorted.Add(pooledObjects[i]);
		}
		for (int j = 0; j < indexFirst; j++)
		{
			sorted.Add(pooledObjects[j]);
		}
		return sorted;
	}
	
	public void CreatePool(GameObject parent)
	{
	    for (int i = 0; i < pooledAmount; i++)
	    {	
			GameObject obj = NGUITools.AddChild(parent, pooledObject);
	        // Appends to the existing list, so a second call adds pooledAmount more objects whose
	        // names restart at "PoolObject 0".
	        pooledObjects.Add(obj);
	        obj.name = "PoolObject " + i.ToString();
	    }
	}
	
	public void SetExtremeObjects()
	{
		first = pooledObjects.First();
		last = pooledObjects.Last();
	}
	
	public GameObject GetPooledObjects(bool getFirst)
	{
	    for (int i = 0; i < pooledObjects.Count; i++)
	    {
	        if (getFirst)
	        {
	            if (pooledObjects[i] == first)
	            {
	                // With objects 0 to 4, first 0 and last 4, this returns object 0, which
	                // becomes last, and object 1 becomes first. From the end of the list, first
	                // wraps to index 0.
	                last = first;
	                if (i + 1 == pooledObjects.Count)
	                {
	                    first = pooledObjects[0];
	                }
	                else
	                {
	                    first = pooledObjects[i + 1];
	                }
	                return last;
	            }
	        }
	        else
	        {
	            if (pooledObjects[i] == last)
	            {
	                // The mirror case: the current last becomes first and is returned, and the
	                // previous object, wrapping to the end of the list, becomes last.
	                first = last;
	                if (i - 1 == -1)
	                {
	                    last = pooledObjects[pooledObjects.Count - 1];
	                }
	                else
	                {
	                    last = pooledObjects[i - 1];
	                }
	                return first;
	            }
	        }
	    }
	    // Reached only when the marker is not in the list, such as before SetExtremeObjects has
	    // run.
	    return null;
	}
}
