using UnityEngine;

/// <summary>
/// MonoBehaviour with no behaviour of its own.
/// </summary>
public class EmptyMonoBehaivour : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
