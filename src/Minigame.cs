using UnityEngine;

/// <summary>
/// Empty component: Start and Update have no body.
/// </summary>
public class Minigame : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
