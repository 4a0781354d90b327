using UnityEngine;

public class iTweenTest : MonoBehaviour
{

	// Use this for initialization
	void Start () {
        // Punches the object upward by one unit over two seconds once at start.
        iTween.PunchPosition(gameObject,iTween.Hash("y",1,"time",2));
	}
	
}
