/*
 * Records two positions for each object in a set of UI objects. Refresh appends each non-null
 * object's current local position to Shown and its TweenPosition target to Hiden, in list order,
 * so each non-null object needs a TweenPosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class Group
{
    public List<Vector3> Shown { get; set; }
    public List<Vector3> Hiden { get; set; }
    public string Name { get; set; }
    public List<GameObject> objects { get; set; }
    public bool isHide { get; set; }

    public Group(string name, GameObject[] objects)
    {
        Name = name;
        this.objects = new List<GameObject>(objects);
        Shown = new List<Vector3>();
        Hiden = new List<Vector3>();
    }

    public void Refresh()
    {
        foreach (var obj in objects)
        {
            if (obj != null)
            {
                Hiden.Add(obj.GetComponent<TweenPosition>().to);
                Shown.Add(obj.transform.localPosition);
            }
        }
    }
}
