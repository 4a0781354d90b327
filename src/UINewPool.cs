/*
 * Keeps a fixed ring of Count clones of a prefab that can be rotated one step at a time.
 * CreatePool must run first and names each clone with a "_index" suffix, which ResetElementsOrder
 * later uses to restore creation order. UpdateFirstElement and UpdateLastElement rotate the array
 * by one and move the moved element to the matching end of the parent's child order.
 * SetExtremeObjects then refreshes the cached first and last elements.
 */
using System;
using UnityEngine;
using System.Linq;

public class UINewPool : MonoBehaviour
{
    [SerializeField] protected MonoBehaviour PooledObject;
    [SerializeField] protected int _count = 10;
    private MonoBehaviour[] _pooledObjects;
    private MonoBehaviour _firstObject;
    private MonoBehaviour _lastObject;

    public int Count { get { return _count; } }

    public T GetFirst<T>() where T : MonoBehaviour
    {
        return _firstObject as T;
    }

    public T GetLast<T>() where T : MonoBehaviour
    {
        return _lastObject as T;
    }

    public T[] GetPooledObjects<T>() where T : MonoBehaviour
    {
        // Cast throws if any element is not a T.
        return _pooledObjects.Cast<T>().ToArray();
    }

    public MonoBehaviour this[int i]
    {
        get { return _pooledObjects[i]; }
    }

    public void CreatePool<T>(GameObject parentTransform) where T : MonoBehaviour
    {
        // T must be a component on the prefab, or that slot holds null; nothing checks T against
        // PooledObject.
        _pooledObjects = new MonoBehaviour[Count];
        for (int i = 0; i < Count; i++)
        {
            GameObject element = NGUITools.AddChild(parentTransform, PooledObject.gameObject);
            element.name = PooledObject.gameObject.name + "_" + i;
            _pooledObjects[i] = element.GetComponent<T>();
        }
    }

    public void ResetElementsOrder()
    {
        MonoBehaviour[] objs = new MonoBehaviour[Count];
        for (int i = 0; i < objs.Length; i++)
        {
            // Matches each clone by the "_i" suffix given in CreatePool, so a renamed clone makes
            // First throw.
            objs[i] = _pooledObjects.First(c => c.name.EndsWith("_" + i));
            objs[i].transform.SetSiblingIndex(i);
        }
        _pooledObjects = objs;
        SetExtremeObjects();
    }

    public void SetExtremeObjects()
    {
        // First and Last throw on an empty array, so Count must be at least 1.
        _firstObject = _pooledObjects.First();
        _lastObject = _pooledObjects.Last();
    }

    public void UpdateFirstElement()
    {
        var temp = _pooledObjects.First();
        // Example with Count 3 and order A, B, C: A moves to the end, giving B, C, A. A becomes
        // the parent's last child and B the new first.
        for (int i = 0; i < Count - 1; i++)
        {
            _pooledObjects[i] = _pooledObjects[i + 1];
        }
        _pooledObjects[Count - 1] = temp;
        temp.transform.SetAsLastSibling();
        SetExtremeObjects();
    }

    public void UpdateLastElement()
    {
        var temp = _pooledObjects.Last();
        // The reverse rotation: A, B, C becomes C, A, B, with C moved to the parent's first child.
        for (int i = Count - 1; i > 0; i--)
        {
            _pooledObjects[i] = _pooledObjects[i - 1];
        }
        _pooledObjects[0] = temp;
        temp.transform.SetAsFirstSibling();
        SetExtremeObjects();
    }
}
