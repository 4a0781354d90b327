/*
 * Spins the parent around Y while the renderer is visible and pauses the object's iTween while it
 * is not. move sends the object along a named iTweenPath, reversed if requested, at linear speed
 * over time seconds.
 */
using UnityEngine;
using System.Collections;

public class StonePath : MonoBehaviour {

    public float time;
    public string pathName;
    public float rotate;
    public bool reversed;
    private System.Collections.IEnumerator ie;

    public IEnumerator move()
    {
        Vector3[] path = reversed ? iTweenPath.GetPathReversed(pathName) : iTweenPath.GetPath(pathName);
        Hashtable hash = iTween.Hash("path", (object)path, "time", (object)this.time, "easetype", (object)iTween.EaseType.linear, "oncomplete", (object)"move");

        iTween.MoveTo(gameObject, hash);
        
        yield return null;
    }

    public IEnumerator Rotate()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            // Turns by rotate degrees once per frame, so the spin rate follows the frame rate.
            transform.parent.Rotate(0, 1 * this.rotate, 0);
        }



    }

    void OnBecameVisible()
    {
        ie = Rotate();
        StartCoroutine(ie);
        enableDisableStones(true);

    }

    void OnBecameInvisible()
    {
        
        // Stops the coroutine instance stored by OnBecameVisible, which must have run first.
        StopCoroutine(ie);
        enableDisableStones(false);

    }

    void enableDisableStones(bool enable)
    {
        if (GetComponent<iTween>() != null)
        {
            GetComponent<iTween>().enabled = enable;
        }
    }

}
