/*
 * Places a pointer arrow and shakes it with an iTween punch along X. Initialization sets a
 * position relative to a target, then moves the arrow under the target's parent.
 * InitializationArrow sets a world position, resizes by 2 and calls Stop after three seconds. Stop
 * removes the tween and unparents the arrow.
 */
using UnityEngine;
using System.Collections;

public class MarkArrow : Cloud {
    Transform thisTransform;
    protected override void Start() {
        thisTransform = transform;
    }

    public void Initialization(Transform targetTranfsorm, Vector3 targetLocalPosition){
        thisTransform = transform;
        // Parenting to the target first makes targetLocalPosition relative to it; reparenting
        // keeps that world position.
        thisTransform.parent = targetTranfsorm;
        thisTransform.localPosition = targetLocalPosition;
        thisTransform.parent = targetTranfsorm.parent;
        thisTransform.localEulerAngles = new Vector3(-30,0,90);
        PunchPosition();
    }

    public void InitializationArrow(Vector3 targetLocalPosition){
        thisTransform = transform;
        // The parameter is applied as a world position.
        thisTransform.position = targetLocalPosition;
        thisTransform.localEulerAngles = new Vector3(-20,0,90);
        PunchPosition();
        Resize(2f);
        Invoke("Stop",3f);
    }

    public void StartPunchArrow(bool looping = false){
        PunchPosition(looping);
    }

    void PunchPosition(bool looping = false){
        var args = new Hashtable();
        args.Add("x", 1);
        args.Add("looptype", iTween.LoopType.loop);
        args.Add("time", 3f);
        // When looping, completion calls PunchPosition again by name.
        if(looping) args.Add("onComplete","PunchPosition");
        iTween.PunchPosition(gameObject, args);
    }

    public void Stop() {
        // Removing the iTween component ends the punch.
        Destroy(GetComponent<iTween>());
        thisTransform.parent = null;
        thisTransform.localPosition = new Vector3(100,100,0);
    }
}
