/*
 * Base class for tip objects. PutTipUI and PutTip instantiate a prefab under a parent, record that
 * parent, and call the virtual Initialize with loose arguments. Initialize turns the arguments
 * into the protected Hashtable through Helper.Hash and reads the optional "parSize" and "locPos"
 * entries. Subclasses call the base Initialize first and then read their own keys from the same
 * table. The base DestroyTip only raises DestroyEvent for listeners.
 */
using UnityEngine;
using System;
using System.Collections;

public class Tip : MonoBehaviour
{
    public event EventHandler DestroyEvent;

    protected Hashtable hash;

    public float Width { get; set; }

    public float Height { get; set; }

    public GameObject tipParent { get; set; }

    public Vector2 parentSize { get; set; }

    public static Tip PutTipUI(GameObject parent, GameObject tipPrefab, params object[] args)
    {
        Tip tip = NGUITools.AddChild(parent, tipPrefab).GetComponent<Tip>();
        tip.tipParent = parent;
        tip.Initialize(args);
        return tip;
    }

    public static Tip PutTip(GameObject parent, GameObject tipPrefab, params object[] args)
    {
        Tip tip = UnityEngine.Object.Instantiate(tipPrefab).GetComponent<Tip>();
        // A null parent is allowed here and leaves the tip unparented. SetParent with false keeps
        // the prefab's local transform values.
        if(parent != null)
            tip.transform.SetParent(parent.transform, false);
        tip.tipParent = parent;
        tip.Initialize(args);
        return tip;
    }

    public virtual void Initialize(params object[] args)
    {
        hash = Helper.Hash(args);
        // A null result is replaced with an empty table, so later ContainsKey calls, including
        // those in subclasses, need no null check.
        if (hash == null)
        {
            hash = new Hashtable();
        }

        if (hash.ContainsKey("parSize")) 
        {
            parentSize = (Vector2)hash["parSize"];
        } 
        else 
        {
            parentSize = Vector2.zero;
        }

        if (hash.ContainsKey("locPos")) 
        {
            this.transform.localPosition = (Vector3)hash["locPos"];
        }
    }

    public virtual void DestroyTip()
    {
        if( DestroyEvent != null )
            DestroyEvent(this, EventArgs.Empty);
    }
}
