/*
 * Transform lookup helpers. FindChildDeep searches everything below a parent for a name, trying
 * direct children at each level before recursing into them in order. FindChildByPath tries a
 * direct Find, then a deep search for the whole string, and finally walks the slash-separated
 * segments, resolving each one from the last matched node.
 */
using System;
using UnityEngine;

public static class FindInChildDeepExtention
{
    public static Transform FindChildDeep(this Transform parent, string name)
    {
        Transform result = parent.Find(name);
        if (result != null)
            return result;

        // Enumerating a Transform yields its direct children, and the first subtree that contains
        // a match wins.
        foreach(Transform child in parent)
        {
            result = child.FindChildDeep(name);
            if (result != null)
                return result;
        }

        return null;
    }

    public static Transform FindChildByPath(this Transform parent, string name)
    {
        Transform result = parent.Find(name);
        if (result != null)
            return result;

        result = parent.FindChildDeep(name);
        if (result != null)
            return result;

        Transform currentObject = parent;
        string[] path_childs = name.Split('/');
        foreach (string child in path_childs)
        {
            if (String.IsNullOrEmpty(child)) continue;

            result = currentObject.Find(child);
            if (result == null)
                result = currentObject.FindChildDeep(child);

            if (result != null)
                currentObject = result;
            else
                continue;
        }

        // The result is never null. Segments that match nothing are skipped, so "A/X/C" with no X
        // searches for C under A. When no segment matches, the parent itself is returned.
        return currentObject;
    }
}
