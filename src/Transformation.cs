/*
 * Each frame, moves the object to the point where the mouse ray from the main camera hits the
 * Ground layer.
 */
using UnityEngine;

public class Transformation : MonoBehaviour {


    RaycastHit hit;
    Vector3 point;
    Ray ray;
    public bool isTra;

    private Transform thisTransform;

	// Use this for initialization
	void Start () {

        thisTransform = transform;

	}
	
	// Update is called once per frame
	void Update () {
	    
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1<<LayerMask.NameToLayer("Ground")))
        {
            // On a miss, point keeps its last hit, or zero before any hit, so the object stays
            // where it is.
            point = hit.point;
        }

        if (isTra)
        {
            transform.position = point;
        }else
        {
            thisTransform.position = point;
        }

	}
}
