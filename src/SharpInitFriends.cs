/*
 * Waits one frame after Start, then initializes the assigned SharpScroll.
 */
using UnityEngine;
using System.Collections;

public class SharpInitFriends : MonoBehaviour {

    public SharpScroll shScroll;
    
    IEnumerator Start () {
        yield return null;
        shScroll.InitializeScroll();
    }

}
